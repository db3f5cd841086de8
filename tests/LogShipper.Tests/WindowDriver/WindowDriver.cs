// Works LogShipper's window as a person would: runs the program's own Main (no arguments, so the window opens),
// then acts on its controls by name and prints what it sees. Usage: WindowDriver <LogShipper.exe> step...
//   set NAME=VALUE  type VALUE into text box NAME, or pick it in combo box NAME
//   pick PATH       press "Select log file" and open PATH in the file dialog
//   click NAME      press button NAME; a message box it opens is printed ("MessageBox: text") and closed with OK
//   wait TEXT       wait (up to 30 s) until the output box holds TEXT
//   output          print the output box ("Output: ...")
// At the end it prints "Exited" if the program has ended (Cancel), else "Running", and stops.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

static class WindowDriver
{
	static Form form;

	static void Main(string[] args)
	{
		var main = Assembly.LoadFrom(args[0]).GetType("LogShipper.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		var ui = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
		ui.SetApartmentState(ApartmentState.STA);
		ui.Start();
		form = Until(() => OtherForm(null), 20000);
		Until(() => form.IsHandleCreated && form.Visible, 20000);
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
				if (arg == "set") Set(value.Substring(0, value.IndexOf('=')), value.Substring(value.IndexOf('=') + 1));
				else if (arg == "pick") Pick(value);
				else if (arg == "click") Click(value);
				else if (arg == "wait") Until(() => OnUi(() => Find("textBoxOutput").Text).Contains(value), 30000);
			}
		}
		Console.WriteLine(ui.Join(5000) ? "Exited" : "Running");
		Environment.Exit(0);
	}

	static void Set(string name, string value)
	{
		OnUi(() =>
		{
			var control = Find(name);
			if (control is ComboBox) ((ComboBox)control).SelectedItem = value;
			else control.Text = value;
			return 0;
		});
	}

	static void Pick(string path)
	{
		form.BeginInvoke((MethodInvoker)(() => ((Button)Find("buttonSelectLogFile")).PerformClick()));
		var dialog = Until(() => OtherForm(form), 20000);
		OnUi(() =>
		{
			var controls = All(dialog);
			controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
			return 0;
		});
		Until(() => OtherForm(form) == null, 20000);
	}

	static void Click(string name)
	{
		form.BeginInvoke((MethodInvoker)(() => ((Button)Find(name)).PerformClick()));
		var box = Until(() => OtherForm(form), 1500);
		if (box == null || box.GetType().Name != "MessageBoxForm")
		{
			return;
		}
		var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		Console.WriteLine("MessageBox: " + text);
		OnUi(() => { All(box).OfType<Button>().First().PerformClick(); return 0; });
		Until(() => OtherForm(form) == null, 20000);
		OnUi(() => { box.Dispose(); return 0; });
	}

	static Control Find(string name)
	{
		return form.Controls.Find(name, true)[0];
	}

	static Control[] All(Control parent)
	{
		return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
	}

	static Form OtherForm(Form except)
	{
		try
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != except && f.Visible);
		}
		catch (InvalidOperationException)
		{
			return null;
		}
	}

	static T OnUi<T>(Func<T> func)
	{
		return (T)form.Invoke(func);
	}

	static T Until<T>(Func<T> get, int timeoutMs)
	{
		for (int waited = 0; ; waited += 50)
		{
			T value = get();
			if ((value is bool && (bool)(object)value) || (!(value is bool) && value != null) || waited >= timeoutMs)
			{
				return value;
			}
			Thread.Sleep(50);
		}
	}
}
