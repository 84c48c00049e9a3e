// Small replacement for the Dbasic.EnhancedControls runtime that src/b4p.cs is compiled against;
// the real runtime is not in this repository and no registry serves it. Only the members that
// b4p.cs uses are here.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
namespace Dbasic.EnhancedControls
{
	// The program's controls by name.
	public class CHtControls : Hashtable
	{
	}
	public interface IStream
	{
		void Close();
	}
	public class CStreamWriter : StreamWriter, IStream
	{
		public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding)
		{
		}
	}
	public class CStreamReader : StreamReader, IStream
	{
		public CStreamReader(string path, Encoding encoding) : base(path, encoding)
		{
		}
	}
	public interface IEnhancedControl
	{
		void AddRunTimeEvent(string eventName, string subName);
	}
	public class CEnhancedObject
	{
		b4p b4p;
		public Hashtable htShemotAzamim;
		public CEnhancedObject(b4p b4p)
		{
			this.b4p = b4p;
		}
		// Hooks the control's event of that name to the sub of that name in b4p.htSubs.
		public void AddRunTimeEvent(object control, string name, string eventName, string subName)
		{
			EventInfo ev = Event(control, eventName);
			ev.AddEventHandler(control, Delegate.CreateDelegate(ev.EventHandlerType, new RunTimeEvent((Delegate)b4p.htSubs[subName]), typeof(RunTimeEvent).GetMethod("Fire")));
		}
		// Hooks each sub named <control name>_<event> to that event of the control.
		public void AddEvents(object control, string name)
		{
			foreach (string sub in b4p.htSubs.Keys)
			{
				string eventName = sub.StartsWith(name + "_") ? sub.Substring(name.Length + 1) : "";
				if (Event(control, eventName) != null)
					AddRunTimeEvent(control, name, eventName, sub);
			}
		}
		static EventInfo Event(object control, string eventName)
		{
			return control.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		}
		class RunTimeEvent
		{
			Delegate sub;
			public RunTimeEvent(Delegate sub)
			{
				this.sub = sub;
			}
			public void Fire(object sender, EventArgs e)
			{
				sub.DynamicInvoke();
			}
		}
	}
	public class CEnhancedForm : Form, IEnhancedControl
	{
		b4p b4p;
		public string name;
		public Graphics graphics;
		public CEnhancedForm(b4p b4p)
		{
			this.b4p = b4p;
			graphics = CreateGraphics();
		}
		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvents(this, name);
		}
	}
	public class CEnhancedTextBox : TextBox, IEnhancedControl
	{
		b4p b4p;
		public string name;
		public CEnhancedTextBox(b4p b4p)
		{
			this.b4p = b4p;
		}
		public bool multiline
		{
			get { return Multiline; }
			set { Multiline = value; }
		}
		public void AddRunTimeEvent(string eventName, string subName)
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddEvents(this, name);
		}
	}
	public class Other
	{
		public Other(b4p b4p)
		{
		}
	}
	public class CCompareNumbers
	{
	}
}
