/*
 * Tests run the converter end to end: each test writes an input file, starts `b4p` through `Run`,
 * answers the boxes it shows, and compares the files it writes. `Run` keeps the answered box's
 * text in `message` and the started program in `program`, which the later asserts read. Fixed
 * input names in one temp folder mean each run overwrites the last run's files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

public class ConverterTests
{
	static readonly string dir = Path.Combine(Path.GetTempPath(), "lgothr-tests");
	/// <summary>
	/// A rooted second argument makes Path.Combine return it unchanged, so the startup folder plays
	/// no part and the log path is absolute.
	/// </summary>
	static readonly string log = Path.Combine(Application.StartupPath, "C:\\Users\\Operatore\\Desktop\\Scarico Dati\\LOG.TXT");
	/// <summary>
	/// Every expected output starts with these lines, whatever the input holds.
	/// </summary>
	static readonly string[] header = { "#titolo#", "Senza titolo", "#loc#", "", "#tipo#", "IZ", "#angoli#", "CENT", "#note#", "File creato da LGOTHR v.3.00" };
	string message;
	b4p program;

	static string Write(string name, params string[] lines)
	{
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, name);
		File.WriteAllLines(path, lines);
		return path;
	}

	// Starts the program as Main does; each box or dialog that opens is answered in turn by
	// pressing the button of that text, after typing the file name, if one is given, in a dialog.
	b4p Run(string[] args, params string[] answers)
	{
		int next = 0;
		// A Windows Forms timer ticks on the UI thread, so it keeps firing while a modal box runs
		// its own message loop and the constructor is blocked inside it.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += delegate
		{
			foreach (Form box in Application.OpenForms)
			{
				// The tag marks a box as answered, so a box still closing is not counted a second
				// time.
				if (!box.Visible || box.Tag != null)
					continue;
				box.Tag = "answered";
				FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
					message = (string)text.GetValue(box);
				// Extra boxes still count, so the final assertion fails when more boxes open than
				// there are answers.
				string answer = next < answers.Length ? answers[next] : "unexpected";
				next++;
				// For example "Open C:\x.CST" splits into the button "Open" and the file name
				// typed into the dialog's editable combo box.
				string[] parts = answer.Split(new[] { ' ' }, 2);
				Button button = null;
				foreach (Control c in box.Controls)
				{
					if (parts.Length > 1 && c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						c.Text = parts[1];
					if (c is Button && c.Text == parts[0])
						button = (Button)c;
				}
				if (button != null)
					button.PerformClick();
				else
					box.Close();
				// One box per tick keeps answers in the order the boxes open.
				return;
			}
		};
		timer.Start();
		try
		{
			program = new b4p(args);
			return program;
		}
		finally
		{
			timer.Dispose();
			// This runs even when the constructor throws, so too few boxes also fail the test.
			Assert.Equal(answers.Length, next);
		}
	}

	[Fact]
	public void ConvertsCstToThr()
	{
		string cst = Write("rilievo.cst",
			"JOB|Rilievo1",
			"TPS|S1|1.50|P1|100.0000|95.0000|25.300|0.000|--------",
			"TPS|S1|1.50|P2|120.0000|96.0000|30.100|0.000|muro",
			"TPS|S2|1.45|P3|10.0000|99.0000|12.000|0.000|palo",
			"LIN|1|P1|x|x|000077",
			"CRD|G1|1000.0|2000.0|50.0|1.8",
			"BAS|Ref Base1|a|b|c|d|e|f|g|h|i|j|k|l|m",
			"GPS|G1|1001.0|2001.0|51.0|0.01|spigolo|--------|casa|--------|--------|--------|0.02|x",
			"INT|P1|P2|P3|P4|P5|1|1.55",
			"INT|P6|P7|P8|P9|P10|0|");
		// "No" declines the question that, when answered "Yes", imports contours.
		Run(new[] { cst }, "No", "OK");
		// A description of dashes becomes "nn", and "Ref Base1" becomes "REF_Base1".
		Assert.Equal(header.Concat(new[] {
			"#stazione#", "S1", "1.50", "dsc",
			"P1|100.0000|95.0000|25.300|0.000|nn|||||",
			"P2|120.0000|96.0000|30.100|0.000|muro|||||",
			"#stazione#", "S2", "1.45", "dsc",
			"P3|10.0000|99.0000|12.000|0.000|palo|||||",
			"#stazione_gps#", "REF_Base1", "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m",
			"G1|1001.0|2001.0|51.0|0.01|nn|spigolo.casa|0.02|1.8|",
			"#allineamento#", "allin|P1|P2|50|", "*S*", "P3|P4|0.000|nn|NN|",
			"#allineamento#", "allin|P2|P1|-50|", "*S*", "P3|P5|0.000|nn|NN|",
			"#livello#", "P1|1.40|P3|-0.15|nn|",
			"#allineamento#", "allin|P6|P7|-50|", "*S*", "P8|P9|0.000|nn|NN|",
			"#allineamento#", "allin|P7|P6|50|", "*S*", "P8|P10|0.000|nn|NN|",
			"#livello#", "P6|1.40|P8|1.4|nn|",
			"#origine#", "0|0|0|" }).ToArray(), File.ReadAllLines(Path.Combine(dir, "rilievo.thr")));
	}

	[Fact]
	public void LogHoldsInputAndOutputNames()
	{
		string cst = Write("log.cst", "JOB|1");
		Run(new[] { cst }, "No", "OK");
		Assert.Equal(new[] { cst, Path.Combine(dir, "log.thr") }, File.ReadAllLines(log));
	}

	[Fact]
	public void ImportsContoursUpToEof()
	{
		// Lines after EOF must not reach the output.
		File.WriteAllLines(Path.Combine(Application.StartupPath, "C:\\lines.thp"), new[] { "#contorno#", "Contorno|2|0|P1|P2|", "EOF", "not copied" });
		string cst = Write("contours.cst", "JOB|1");
		Run(new[] { cst }, "Yes", "OK", "OK");
		Assert.Equal(header.Concat(new[] { "#contorno#", "Contorno|2|0|P1|P2|", "#origine#", "0|0|0|" }).ToArray(), File.ReadAllLines(Path.Combine(dir, "contours.thr")));
	}

	[Fact]
	public void RecordWithTooFewFieldsShowsErrorAndNoQuits()
	{
		string cst = Write("short.cst", "TPS|S1");
		// The error box is answered "No", which is expected to set quitFlag.
		Run(new[] { cst }, "No");
		Assert.Contains("An error occurred on sub _main_app_start.", message);
		Assert.True(program.quitFlag);
	}

	[Fact]
	public void CloseProgramClosesOpenStreams()
	{
		// With no answers, the run must open no box at all.
		Run(new[] { Path.Combine(dir, "missing.cst") });
		// A run closes its streams; this one is opened as the program opens its log.
		StreamWriter logWriter = new CStreamWriter(log, false, Encoding.ASCII);
		program.htStreams.Add("_main_c3", logWriter);
		program.CloseProgram();
		Application.DoEvents();
		Assert.Empty(program.htStreams);
		// A closed StreamWriter returns null for BaseStream.
		Assert.Null(logWriter.BaseStream);
	}

	[Fact]
	public void DialogConvertsUpperCaseCst()
	{
		string cst = Write("UP.CST", "TPS|S1|1.50|P1|1|2|3|4|x");
		Run(new string[0], "Open " + cst, "No", "OK");
		// The input file must stay unchanged, and the output takes a lower-case .thr extension.
		Assert.Equal(new[] { "TPS|S1|1.50|P1|1|2|3|4|x" }, File.ReadAllLines(cst));
		Assert.Equal(header.Concat(new[] { "#stazione#", "S1", "1.50", "dsc", "P1|1|2|3|4|x|||||", "#origine#", "0|0|0|" }).ToArray(), File.ReadAllLines(Path.Combine(dir, "UP.thr")));
	}
}
