// Works LogShipper's window as a person would: runs the program's own Main (no arguments, so the window opens),
// then acts on its controls by name and prints what it sees. Usage: WindowDriver <LogShipper.exe> step...
//   set NAME=VALUE  type VALUE into text box NAME, or pick it in combo box NAME
//   pick PATH       press "Select log file" and open PATH in the file dialog
//   click NAME      press button NAME; a message box it opens is printed ("MessageBox: text") and closed with OK
//   wait TEXT       wait (up to 30 s) until the output box holds TEXT
//   output          print the output box ("Output: ...")
// At the end it prints "Exited" if the program has ended (Cancel), else "Running", and stops.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

static class WindowDriver
{
	static Form form;

	static void Main(string[] args)
	{
		// Program.Main must be a static, non-public method of LogShipper.Program for this lookup
		// to find it.
		var main = Assembly.LoadFrom(args[0]).GetType("LogShipper.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		// Main runs on its own thread so this thread stays free to drive the window; Windows Forms
		// needs that thread in a single-threaded apartment, hence STA before Start.
		var ui = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
		ui.SetApartmentState(ApartmentState.STA);
		ui.Start();
		// Until stops at the first non-null form; after 20 s it hands back null, and every later
		// step then fails on form.
		form = Until(() => OtherForms(null).FirstOrDefault(), 20000);
		// Invoke on the form needs its handle, so no step runs before the handle exists and the
		// window shows.
		Until(() => form.IsHandleCreated && form.Visible, 20000);
		// Every step but "output" takes the next argument too (args[++i]), so "set a=b" spans two
		// arguments; an unknown word also swallows one and does nothing.
		for (int i = 1; i < args.Length; i++)
		{
			string arg = args[i];
			if (arg == "output")
			{
				Console.WriteLine("Output: " + OnUi(() => Find("textBoxOutput").Text));
			}
			else
			{
				string value = args[++i];
				// Splits at the first '=': "box=a=b" sets box to "a=b"; a value with no '=' gives
				// IndexOf -1 and Substring throws.
				if (arg == "set") Set(value.Substring(0, value.IndexOf('=')), value.Substring(value.IndexOf('=') + 1));
				else if (arg == "pick") Pick(value);
				else if (arg == "click") Click(value);
				else if (arg == "wait") Until(() => OnUi(() => Find("textBoxOutput").Text).Contains(value), 30000);
			}
		}
		// Join returns true only if the program's Main returned within 5 s, that is, the window
		// was closed.
		Console.WriteLine(ui.Join(5000) ? "Exited" : "Running");
		// The UI thread is a foreground thread, so the process would not end on its own while the
		// window is still open.
		Environment.Exit(0);
	}

	static void Set(string name, string value)
	{
		OnUi(() =>
		{
			var control = Find(name);
			if (control is ComboBox) ((ComboBox)control).SelectedItem = value;
			else control.Text = value;
			// OnUi takes a Func, so actions return a dummy 0.
			return 0;
		});
	}

	static void Pick(string path)
	{
		// Mono's dialog can drop a name typed while it fills itself in: type it again until the list shows the file.
		Until(() =>
		{
			// Each pass looks at one of three states: a dialog is open (type the path and press
			// Open), no dialog and an empty list (open the dialog), or a file in the list (done).
			var forms = OtherForms(form);
			if (forms.Length > 0)
			{
				OnUi(() =>
				{
					var controls = All(forms[0]);
					// The editable (DropDown) combo box is the dialog's file name box.
					controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
					// The '&' mnemonic marks are removed, so "&Open" matches too.
					controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
					return 0;
				});
				// Gives the dialog time to close or refill before the next pass.
				Thread.Sleep(300);
			}
			else if (OnUi(() => ((ListBox)Find("listBoxSelectedLogFile")).Items.Count == 0))
			{
				// BeginInvoke rather than Invoke, since the button opens a modal dialog and Invoke
				// would block here until it closed.
				form.BeginInvoke((MethodInvoker)(() => ((Button)Find("buttonSelectLogFile")).PerformClick()));
				Until(() => OtherForms(form).Length > 0, 20000);
			}
			else
			{
				return true;
			}
			return false;
		}, 60000);
	}

	static void Click(string name)
	{
		// This flag is set only after PerformClick returns, and a modal box opened by the click
		// holds PerformClick until the box closes.
		bool returned = false;
		form.BeginInvoke((MethodInvoker)(() => { ((Button)Find(name)).PerformClick(); returned = true; }));
		// Yields the main form if the click finished, or the first other window it opened; on a 30
		// s timeout it yields null and nothing is printed.
		var box = Until(() => returned ? form : OtherForms(form).FirstOrDefault(), 30000);
		// Only message boxes are read and closed; any other window is left open for later steps.
		if (box != null && box.GetType().Name == "MessageBoxForm")
		{
			Console.WriteLine("MessageBox: " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
			CloseBox(box);
		}
	}

	static void CloseBox(Form box)
	{
		// An OK message box has one button, so the first button found is OK.
		OnUi(() => { All(box).OfType<Button>().First().PerformClick(); return 0; });
		// Dispose waits until the box has left the shown forms.
		Until(() => !OtherForms(form).Contains(box), 20000);
		OnUi(() => { box.Dispose(); return 0; });
	}

	static Control Find(string name)
	{
		// Searches all nested controls; a name with no match throws on [0].
		return form.Controls.Find(name, true)[0];
	}

	static Control[] All(Control parent)
	{
		// Depth-first: each control comes right before all of its descendants.
		return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
	}

	static Form[] OtherForms(Form except)
	{
		try
		{
			// Only forms done showing: while Mono creates a form's handle, Invoke runs the call on the calling thread.
			return Application.OpenForms.Cast<Form>().Where(f => f != except && f.Visible && Shown(f)).ToArray();
		}
		catch (InvalidOperationException)
		{
			// Enumerating OpenForms throws InvalidOperationException when a form opens or closes
			// meanwhile; the whole query is simply tried again.
			return OtherForms(except);
		}
	}

	static bool Shown(Form f)
	{
		// Reads the Form's private shown_raised field, which tells whether the form has already
		// raised Shown.
		return (bool)typeof(Form).GetField("shown_raised", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
	}

	static T OnUi<T>(Func<T> func)
	{
		// Invoke blocks until func has run on the form's thread and returns its result.
		return (T)form.Invoke(func);
	}

	static T Until<T>(Func<T> get, int timeoutMs)
	{
		var watch = Stopwatch.StartNew();
		while (true)
		{
			T value = get();
			// A bool result stops on true, any other on non-null; a non-bool value type is never
			// null, so it returns at once. On timeout the last value is returned as it is.
			if ((value is bool ? (bool)(object)value : value != null) || watch.ElapsedMilliseconds >= timeoutMs)
			{
				return value;
			}
			Thread.Sleep(50);
		}
	}
}
