using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using Dbasic.EnhancedControls;
using System.IO;
using Timer = System.Windows.Forms.Timer;
namespace Dbasic
{
	/// <summary>
	/// Hosts the whole program: the constructor sets thread data, builds the controls, sets
	/// variable defaults, runs the start routine, and enters the message loop only if a form is
	/// shown.
	/// </summary>
	public class b4p
	{
		/// <summary>
		/// Delegate types by argument count; the start routine is registered in htSubs as a del0.
		/// </summary>
		public delegate string del0();		public delegate string del1(string a);		public delegate string del2(string a, string b);		public delegate string del3(string a, string b, string c); 
		public System.Drawing.Color transColor= Color.Violet;		public System.Drawing.SolidBrush foreBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Violet);

		/// <summary>
		/// Fixed en-US culture with user overrides off, so every number parsed or formatted here
		/// uses '.' as the decimal separator whatever the machine's settings are, e.g. "1.4" always
		/// parses as 1.4.
		/// </summary>
		public static CultureInfo cul = new CultureInfo("en-US", false);

		/// <summary>
		/// Maps routine names to delegates; initialize adds the only entry shown here.
		/// </summary>
		public Hashtable htSubs = new Hashtable();
		public int screenY= 268; 		public int screenX= 238;
		public string icon= ""; 
		/// <summary>
		/// Maps control names to control objects; ShowError scans it for running timers and
		/// CloseProgram closes or disposes every entry.
		/// </summary>
		public CHtControls htControls = new CHtControls();
		public ASCIIEncoding ae = new ASCIIEncoding();
		public string sender= ""; 

		/// <summary>
		/// Maps stream keys such as "_main_c1" to open readers and writers, so cleanup can close
		/// every open file by iterating this table.
		/// </summary>
		public Hashtable htStreams = new Hashtable();
		public const double fixX= 1; 		public const double fixY= 1; 
		public CEnhancedForm mainForm;
		public CEnhancedForm shownForm;
		Random rnd = new Random();
		private Other Other;
		private object[] localVars;
		public ArrayList alFormsDisplayOrder;

	
		/// <summary>
		/// Lets a control that implements IEnhancedControl register the event itself; any other
		/// object is handed, with its name, to the shared CEnhancedObject helper.
		/// </summary>
		private void AddRuntimeEvent(string name, string eventName, string subName) 
		{
			if(htControls[name] is IEnhancedControl)
				((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName, subName);
			else
				CEnhancedObject.AddRunTimeEvent(htControls[name],name,eventName, subName);
		}
		public CEnhancedObject CEnhancedObject;
		public CaseInsensitiveComparer caseNotCompare = new CaseInsensitiveComparer();
		public Comparer caseCompare = new Comparer(cul);
		public CCompareNumbers numbersCompare;
		/// <summary>
		/// Treats "" and "0" as equal in either order, since unset values are empty strings; ("",
		/// "0") and ("0", "") are true, otherwise plain ordinal equality, so "1" and "1.0" differ.
		/// </summary>
		public bool CompareEqual(string lSide, string rSide)
		{
			if (lSide == "" && rSide=="0" || lSide == "0" && rSide=="")
				return true;
			return lSide==rSide;
			
		}
		/// <summary>
		/// One-sided form: only an empty left side matches a right side of "0"; ("0", "") is false.
		/// </summary>
		public bool LCompareEqual(string lSide, string rSide)
		{
			if (lSide == "" && rSide=="0")
				return true;
			return lSide==rSide;
			
		}
		/// <summary>
		/// Mirror of LCompareEqual: only "0" on the left matches an empty right side.
		/// </summary>
		public bool RCompareEqual(string lSide, string rSide)
		{
			if (lSide == "0" && rSide=="" )
				return true;
			return lSide==rSide;
		}
		/// <summary>
		/// Set once the user declines to continue or the program closes; after that ShowError
		/// returns true at once with no dialog.
		/// </summary>
		public bool quitFlag = false;
		/// <summary>
		/// Returns true when the caller should stop. Enabled timers are switched off while the
		/// dialog is open so their handlers cannot fire during the prompt, and only those timers
		/// are re-enabled on Yes; on No the main form is closed.
		/// </summary>
		public bool ShowError(System.Exception ex, string subName) 
		{ 
			Cursor.Current = Cursors.Default;
			if (quitFlag)
				return true;
			ArrayList pausedTimers = new ArrayList();			
			foreach (DictionaryEntry de in htControls) 
			{ 
				object ctrl = de.Value; 
				if (ctrl is Timer && ((Timer)ctrl).Enabled) 
				{ 
					((Timer)ctrl).Enabled = false; 
					pausedTimers.Add(ctrl); 
				} 
			} 
			if (MessageBox.Show("An error occurred on sub " + subName +".\r\n\r\n" + ex.Message + "\r\nContinue?", "Basic4ppc", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.No) 
			{ 
				quitFlag = true;
				if (mainForm != null)
					mainForm.Close();
				return true; 
			} 
			else 
			{ 
				foreach(Timer t in pausedTimers) 
					t.Enabled = true; 
				return false; 
			} 
		}
		public string dateFormat = "MM/dd/yyyy";
		public string timeFormat = "HH:mm";
		/// <summary>
		/// Base directory for relative file names; Path.Combine returns a rooted second argument
		/// unchanged, so absolute paths are used as they are.
		/// </summary>
		public string b4pdir = Application.StartupPath;
		public static string cPPC = "false";

		public Thread tdRunning;
		public Exception lastError = null;
		/// <summary>
		/// initialize runs before _globals, and both before __main_app_start, because the start
		/// routine uses the open dialog that initialize creates and the arrays that _globals
		/// allocates. Any exception during setup is reported in a message box and not rethrown.
		/// </summary>
		public b4p(string[] args)
		{
			try
			{
				CEnhancedObject = new CEnhancedObject(this);
				Other = new Other(this);
				tdRunning = Thread.CurrentThread;
				
				alFormsDisplayOrder = new ArrayList();
				// Named thread-data slots on the current thread, readable later through
				// Thread.GetData by code running on the same thread.
				Thread.SetData(Thread.GetNamedDataSlot("cPPC"), bool.Parse(cPPC));
				Thread.SetData(Thread.GetNamedDataSlot("optimized"), true);
				Thread.SetData(Thread.GetNamedDataSlot("b4p"), this);
				Thread.SetData(Thread.GetNamedDataSlot("version"), 6.90);
				var__main_args = args;
				initialize();
				_globals();
				__main_app_start();
				if (shownForm != null)
					Application.Run(shownForm);

			}
			catch (Exception ex)
			{
				MessageBox.Show("Error loading program.\n" + ex.Message, "Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Windows Forms controls and the open dialog need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			new b4p(args);
		}
		/// <summary>
		/// quitFlag is set first so errors during teardown return through ShowError without
		/// prompting. Streams are closed, secondary forms closed, timers stopped and every
		/// disposable control disposed, with dispose failures ignored, before ExitThread ends the
		/// message loop.
		/// </summary>
		public void CloseProgram()
		{
			quitFlag = true;
			shownForm = null;
			if (CEnhancedObject.htShemotAzamim != null)
				CEnhancedObject.htShemotAzamim.Clear();
			foreach(DictionaryEntry de in htStreams)
				((IStream)de.Value).Close();
			htStreams.Clear();
			foreach(DictionaryEntry de in htControls)
			{ 
				object ctrl = de.Value; 
				if (ctrl is CEnhancedForm && ctrl != mainForm)
					((CEnhancedForm)ctrl).Close();
				else if (ctrl is Timer)
					((Timer)ctrl).Enabled=false;
				try
				{
					if (ctrl!= null && ctrl is IDisposable)
						((IDisposable)ctrl).Dispose(); 
				}
				catch{}
			}
			htControls.Clear();
			GC.Collect();
			Application.ExitThread();
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Program variables are kept as strings, numeric ones included; arithmetic parses them
		/// with cul and writes the result back as a string.
		/// </summary>
		string[] var__main_args;
		CEnhancedForm __main_form1;
		CEnhancedTextBox __main_textbox1;
		OpenFileDialog __main_opendialog1;
		string var__main_staz;
		string var__main_i;
		string var__main_r;
		string[] var__main_punto;
		string[] var__main_xp;
		string[] var__main_yp;
		string[] var__main_zp;
		string[] var__main_pdop;
		string var__main_r2;
		string var__main_r3;
		string var__main_note1;
		string var__main_note2;
		string var__main_note3;
		string var__main_note4;
		string var__main_stztps;
		string var__main_stzgps;
		string var__main_stz2;
		string var__main_pnt;
		string var__main_np;
		string[] var__main_words;
		string var__main_line_flag;
		string var__main_linea;
		string var__main_cnt;
		string var__main_col;
		string var__main_typ;
		string[] var__main_contorno;
		string var__main_colore;
		/// <summary>
		/// var__main_np starts at "1", so CRD points are stored from slot 1 and slot 0 stays empty;
		/// var__main_cnt numbers contours from 1, and var__main_line_flag is "1" while a run of LIN
		/// records is open.
		/// </summary>
		string var__main_ltype;		string _globals() 
		{
			var__main_staz = "";
			var__main_i = "1";
			var__main_r = "";
			var__main_r2 = "";
			var__main_r3 = "";
			var__main_note1 = "";
			var__main_note2 = "";
			var__main_note3 = "";
			var__main_note4 = "";
			var__main_stztps = "";
			var__main_stzgps = "";
			var__main_stz2 = "";
			var__main_pnt = "";
			var__main_np = "1";
			var__main_punto = new string[10000];
			var__main_xp = new string[10000];
			var__main_yp = new string[10000];
			var__main_zp = new string[10000];
			var__main_pdop = new string[10000];
			var__main_words = new string[0];
			var__main_line_flag = "0";
			var__main_linea = "";
			var__main_cnt = "1";
			var__main_contorno = new string[999];
			var__main_col = "0";
			var__main_typ = "0";
			var__main_colore = "3";
			var__main_ltype = "0";
			return "";
		}		string __main_app_start() 
		{
			// Takes the input path from the first argument or a file dialog, with the output at
			// the same path with a .thr extension. The input is read line by line, split on '|',
			// and handled according to its first field.
			string inputFile = "";
			string outputFile = "";
			string fileName = "";
			string firstOffset = "";
			string secondOffset = "";
			string line = "";
			try
			{
				// On Cancel inputFile stays "", so File.Exists fails below and no conversion is
				// done; only the log is written.
				if (var__main_args.Length == 0)
				{
					__main_opendialog1.Filter="File dati|*.CST;*.cst";
					if (__main_opendialog1.ShowDialog() != DialogResult.Cancel)
					{
						inputFile = Path.GetDirectoryName(__main_opendialog1.FileName)+ Path.DirectorySeparatorChar + Path.GetFileName(__main_opendialog1.FileName);
						outputFile = Path.ChangeExtension(inputFile, ".thr");
					}
				}
				else
				{
					inputFile = var__main_args[0] ?? "";
					outputFile = Path.ChangeExtension(var__main_args[0] ?? "", ".thr");
				}
				fileName = "C:\\Users\\Operatore\\Desktop\\Scarico Dati\\LOG.TXT";
				// Log of the chosen input and output paths, overwritten on each run; the key
				// "_main_c3" is reused later for the contour reader.
				htStreams.Add("_main_c3",new CStreamWriter(Path.Combine(b4pdir, fileName), false, Encoding.ASCII));
				((StreamWriter)htStreams["_main_c3"]).WriteLine(inputFile);
				((StreamWriter)htStreams["_main_c3"]).WriteLine(outputFile);
				// Hashtable.Add throws on a duplicate key, so a leftover writer under "_main_c2"
				// is closed and removed before that key is added again.
				if (htStreams.Contains("_main_c2"))
				{
					((IStream)htStreams["_main_c2"]).Close();
					htStreams.Remove("_main_c2");
					GC.Collect();
				}
				if (File.Exists(Path.Combine(b4pdir, inputFile)))
				{
					htStreams.Add("_main_c1",new CStreamReader(Path.Combine(b4pdir, inputFile), Encoding.ASCII));
					htStreams.Add("_main_c2",new CStreamWriter(Path.Combine(b4pdir, outputFile), false, Encoding.ASCII));
					StreamReader input = (StreamReader)htStreams["_main_c1"];
					StreamWriter output = (StreamWriter)htStreams["_main_c2"];
					output.WriteLine("#titolo#");
					output.WriteLine("Senza titolo");
					output.WriteLine("#loc#");
					output.WriteLine("");
					output.WriteLine("#tipo#");
					output.WriteLine("IZ");
					output.WriteLine("#angoli#");
					output.WriteLine("CENT");
					output.WriteLine("#note#");
					output.WriteLine("File creato da LGOTHR v.3.00");
					while (true)
					{
						// ReadLine returns null at end of file; the sentinel "@eof@" matches no
						// record type, so the final else branch ends the loop.
						var__main_r = input.ReadLine() ?? "@eof@";
						var__main_words = var__main_r.Split("|".ToCharArray());
						string recordType = var__main_words[0];
						if (LCompareEqual(recordType, "TPS"))
						{
							// Every branch except LIN ends an open LIN run: with the flag at "1"
							// the contour counter advances, e.g. "1" becomes "2", so the next run
							// fills a new slot.
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
							// A station header is written only when the station field changes, so
							// consecutive TPS records from one station share one header.
							if (!CompareEqual(var__main_words[1], var__main_stztps))
							{
								output.WriteLine("#stazione#");
								output.WriteLine(var__main_words[1]);
								output.WriteLine(var__main_words[2]);
								output.WriteLine("dsc");
								var__main_stztps = var__main_words[1];
							}
							if (LCompareEqual(var__main_words[8], "--------"))
							{
								var__main_words[8] = "nn";
							}
							// Fields 3 to 8 plus five empty fields; e.g. fields
							// "P1","1","2","3","4","nn" give "P1|1|2|3|4|nn|||||".
							var__main_pnt = var__main_words[3] + "|" + var__main_words[4] + "|" + var__main_words[5] + "|" + var__main_words[6] + "|" + var__main_words[7] + "|" + var__main_words[8] + "|||||";
							output.WriteLine(var__main_pnt);
						}
						else if (LCompareEqual(recordType, "JOB"))
						{
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
						}
						else if (LCompareEqual(recordType, "LIN"))
						{
							// The first LIN of a run maps the colour field to a code from 1 to 5;
							// an unlisted colour keeps the previous code, initially "3". Later
							// LINs in the same run append field 2, so with counter "1", code "2"
							// and points A then B, slot 1 holds "Contorno|2|0|A|B|".
							if (LCompareEqual(var__main_line_flag, "0"))
							{
								var__main_line_flag = "1";
								string colour = var__main_words[5];
								if (LCompareEqual(colour, "000000"))
								{
									var__main_colore = "1";
								}
								if (LCompareEqual(colour, "000077"))
								{
									var__main_colore = "2";
								}
								if (LCompareEqual(colour, "40FF00"))
								{
									var__main_colore = "3";
								}
								if (LCompareEqual(colour, "00FFBF"))
								{
									var__main_colore = "4";
								}
								if (LCompareEqual(colour, "C0C0C0"))
								{
									var__main_colore = "5";
								}
								int contour = (int)(var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul));
								var__main_contorno[contour] = "Contorno|" + var__main_colore + "|0|" + var__main_words[2] + "|";
							}
							else
							{
								int contour = (int)(var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul));
								var__main_contorno[contour] = (var__main_contorno[contour] ?? "") + var__main_words[2] + "|";
							}
						}
						else if (LCompareEqual(recordType, "BAS"))
						{
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
							// BAS writes a GPS station block only when the station changes, with
							// "Ref " replaced by "REF_" and fields 2 to 14 each on its own line.
							string station = var__main_words[1];
							if (!CompareEqual(var__main_stzgps, station))
							{
								output.WriteLine("#stazione_gps#");
								var__main_stz2 = station.Replace("Ref ", "REF_");
								output.WriteLine(var__main_stz2);
								for (int field = 2; field <= 14; field++)
								{
									output.WriteLine(var__main_words[field]);
								}
								var__main_stzgps = station;
							}
						}
						else if (LCompareEqual(recordType, "GPS"))
						{
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
							// Scans stored points from slot 1 up to var__main_np inclusive; np is
							// one past the last stored point, so with np "3" slots 1, 2 and 3 are
							// checked. Each name match copies that point's stored value into field
							// 13, and the last match wins.
							var__main_i = "1";
							double pointCount = var__main_np == "" ? 0 : double.Parse(var__main_np, cul);
							double index = var__main_i == "" ? 0 : double.Parse(var__main_i, cul);
							while (index <= pointCount)
							{
								int position = (int)(var__main_i == "" ? 0 : double.Parse(var__main_i, cul));
								if (CompareEqual(var__main_words[1], var__main_punto[position] ?? ""))
								{
									var__main_words[13] = var__main_pdop[position] ?? "";
								}
								index = (var__main_i == "" ? 0 : double.Parse(var__main_i, cul)) + 1;
								var__main_i = index.ToString(cul);
							}
							if (LCompareEqual(var__main_words[6], "--------"))
							{
								var__main_words[6] = "nn";
							}
							// Fields 7 to 10 that are not the placeholder are appended to field 6
							// with '.', e.g. "A", "B", "--------" gives "A.B".
							for (int field = 7; field <= 10; field++)
							{
								if (!LCompareEqual(var__main_words[field], "--------"))
								{
									var__main_words[6] = var__main_words[6] + "." + var__main_words[field];
								}
							}
							if (LCompareEqual(var__main_words[11], "--------"))
							{
								var__main_words[11] = "nn";
							}
							// Output order is fields 1 to 5, 11, the combined field 6, 12 and 13.
							var__main_pnt = var__main_words[1] + "|" + var__main_words[2] + "|" + var__main_words[3] + "|" + var__main_words[4] + "|" + var__main_words[5] + "|" + var__main_words[11] + "|" + var__main_words[6] + "|" + var__main_words[12] + "|" + var__main_words[13] + "|";
							output.WriteLine(var__main_pnt);
						}
						else if (LCompareEqual(recordType, "CRD"))
						{
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
							// Stores the point in slot np, then increments np, so the GPS scan
							// sees every point read before it.
							int point = (int)(var__main_np == "" ? 0 : double.Parse(var__main_np, cul));
							var__main_punto[point] = var__main_words[1];
							var__main_xp[point] = var__main_words[2];
							var__main_yp[point] = var__main_words[3];
							var__main_zp[point] = var__main_words[4];
							var__main_pdop[point] = var__main_words[5];
							var__main_np = ((var__main_np == "" ? 0 : double.Parse(var__main_np, cul)) + 1).ToString(cul);
						}
						else if (!LCompareEqual(recordType, "INT"))
						{
							break;
						}
						else
						{
							if (LCompareEqual(var__main_line_flag, "1"))
							{
								var__main_cnt = ((var__main_cnt == "" ? 0 : double.Parse(var__main_cnt, cul)) + 1).ToString(cul);
								var__main_line_flag = "0";
							}
							// Field 6 picks the sign of the two offsets; an empty field acts as
							// "0" through LCompareEqual, and any other value keeps the offsets
							// from the previous INT record, initially "".
							if (LCompareEqual(var__main_words[6], "1"))
							{
								firstOffset = "50";
								secondOffset = "-50";
							}
							if (LCompareEqual(var__main_words[6], "0"))
							{
								firstOffset = "-50";
								secondOffset = "50";
							}
							// Two alignment blocks, the second with the endpoints of the first
							// swapped and the opposite offset, followed by a level line.
							output.WriteLine("#allineamento#");
							line = "allin|" + var__main_words[1] + "|" + var__main_words[2] + "|" + firstOffset + "|";
							output.WriteLine(line);
							output.WriteLine("*S*");
							line = var__main_words[3] + "|" + var__main_words[4] + "|0.000|nn|NN|";
							output.WriteLine(line);
							output.WriteLine("#allineamento#");
							line = "allin|" + var__main_words[2] + "|" + var__main_words[1] + "|" + secondOffset + "|";
							output.WriteLine(line);
							output.WriteLine("*S*");
							line = var__main_words[3] + "|" + var__main_words[5] + "|0.000|nn|NN|";
							output.WriteLine(line);
							output.WriteLine("#livello#");
							string height = var__main_words[7];
							// The level value is 1.4 minus field 7, e.g. "0.25" gives "1.15"; an
							// empty field counts as 0 and gives "1.4".
							line = var__main_words[1] + "|1.40|" + var__main_words[3] + "|" + (1.4 - double.Parse(height == "" ? "0" : height, cul)).ToString(cul) + "|nn|";
							output.WriteLine(line);
						}
					}
					// The dialog result is stored as the string of its integer value and compared
					// with DialogResult.Yes in the same form.
					var__main_r = ((int)MessageBox.Show("Vuoi importare i contorni da LGO?", "LGOTHP", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
					// The contour import runs only on Yes.
					if (LCompareEqual(var__main_r, ((int)DialogResult.Yes).ToString(cul)))
					{
						var__main_r = ((int)MessageBox.Show("Esporta le linee da LGO e poi premi Ok", "LGOTHP", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
						// The log writer under "_main_c3" is closed first, since Add throws on an
						// existing key. Contour lines are then copied until a line reading "EOF"
						// or the end of the file; empty lines are copied too.
						fileName = "C:\\lines.thp";
						if (htStreams.Contains("_main_c3"))
						{
							((IStream)htStreams["_main_c3"]).Close();
							htStreams.Remove("_main_c3");
						}
						htStreams.Add("_main_c3",new CStreamReader(Path.Combine(b4pdir, fileName), Encoding.ASCII));
						StreamReader lines = (StreamReader)htStreams["_main_c3"];
						while (true)
						{
							string lineRead = lines.ReadLine() ?? "@eof@";
							if (LCompareEqual(lineRead, "EOF") || lineRead == "@eof@")
							{
								break;
							}
							output.WriteLine(lineRead);
						}
					}
					var__main_r = ((int)MessageBox.Show("Verificare attentamente l'esportazione dei punti nascosti!", "ATTENZIONE", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
					// Fixed trailer written after all records and any imported contours.
					output.WriteLine("#origine#");
					output.WriteLine("0|0|0|");
					// Closing the input reader and output writer flushes the output before the
					// routine returns.
					if (htStreams.Contains("_main_c1"))
					{
						((IStream)htStreams["_main_c1"]).Close();
						htStreams.Remove("_main_c1");
						GC.Collect();
					}
					if (htStreams.Contains("_main_c2"))
					{
						((IStream)htStreams["_main_c2"]).Close();
						htStreams.Remove("_main_c2");
						GC.Collect();
					}
				}
				// The log writer, or the contour file reader that took its key, is closed at the end.
				if (htStreams.Contains("_main_c3"))
				{
					((IStream)htStreams["_main_c3"]).Close();
					htStreams.Remove("_main_c3");
				}
				return "";
			}
			catch(Exception ex)
			{
				// A failed run closes the files it opened, so the output keeps what was written.
				foreach(DictionaryEntry de in htStreams)
					((IStream)de.Value).Close();
				htStreams.Clear();
				ShowError(ex, "_main_app_start");
				return "";
			}
		}		private void initialize()
		{
			// Each control is stored in htControls under its name so ShowError and CloseProgram
			// can reach it; the dialog filter set here is replaced by the start routine before the
			// dialog opens.
			htSubs.Add("__main_app_start", new del0(__main_app_start));
			screenX = 240;
			screenY = 268;
			__main_form1 = new CEnhancedForm(this);
			__main_form1.name = "__main_form1";
			__main_form1.Text = "Form1";
			__main_form1.BackColor = System.Drawing.Color.Gainsboro;
			// Paints the form's whole area in its background colour through the form's graphics
			// object.
			__main_form1.graphics.FillRectangle(new System.Drawing.SolidBrush(__main_form1.BackColor), 0, 0, __main_form1.Width, __main_form1.Height);
			__main_form1.AddEvents();
			htControls.Add("__main_form1", __main_form1);
			__main_textbox1 = new CEnhancedTextBox(this);
			__main_textbox1.name = "__main_textbox1";
			__main_textbox1.Left = 10;
			__main_textbox1.Top = 5;
			__main_textbox1.Width = 220;
			__main_textbox1.Text = "Thopos Export    v. 1.00\r\n               ";
			__main_textbox1.BackColor = System.Drawing.Color.White;
			__main_textbox1.ForeColor = System.Drawing.Color.Black;
			__main_textbox1.Enabled = true;
			__main_textbox1.Visible = true;
			__main_textbox1.Height = 175;
			__main_textbox1.Font = new System.Drawing.Font(__main_textbox1.Font.Name, 9, __main_textbox1.Font.Style);
			__main_textbox1.multiline = true;
			__main_textbox1.AddEvents();
			__main_form1.Controls.Add(__main_textbox1);
			htControls.Add("__main_textbox1", __main_textbox1);
			__main_opendialog1 = new OpenFileDialog();
			__main_opendialog1.Filter = "All Files|*.*";
			htControls.Add("__main_opendialog1", __main_opendialog1);

		}
		public static double scaleX = 1;		public static double scaleY = 1;		public static bool autoScale = false;
	 
	}
}
