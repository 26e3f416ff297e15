using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace App.Tests.Support;

/// <summary>
/// One UI thread with a message loop for all tests, set up as Program.Main sets up the app's.
/// Dialogs that the code under test opens are answered from a queue, in order.
/// </summary>
public static class Ui
{
    private static readonly SynchronizationContext Context;
    private static readonly ConcurrentQueue<Func<Form, bool>> Answers = new();

    static Ui()
    {
        SynchronizationContext? context = null;
        using var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            context = SynchronizationContext.Current;
            MacroDeck.Windows.Program.MainSyncContext = context;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => AnswerOpenDialog();
            timer.Start();
            ready.Set();
            Application.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.Wait();
        Context = context!;
    }

    /// <summary>
    /// Runs the work on the UI thread; a dialog left unanswered for 20 seconds is cancelled and
    /// the test fails.
    /// </summary>
    public static T Run<T>(Func<T> work)
    {
        T result = default!;
        Exception? error = null;
        using var done = new ManualResetEventSlim();
        Context.Post(_ =>
        {
            try { result = work(); }
            catch (Exception ex) { error = ex; }
            finally { done.Set(); }
        }, null);
        if (!done.Wait(20000))
        {
            ClearAnswers();
            Answer(DialogResult.Cancel);
            Answer(DialogResult.Cancel);
            done.Wait(5000);
            throw new TimeoutException("The UI was left waiting, probably on an unexpected dialog.");
        }
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        return result;
    }

    public static void Run(Action work) => Run(() => { work(); return 0; });

    /// <summary>
    /// Lets posted work (async continuations, BeginInvoke) run before the next check.
    /// </summary>
    public static void Settle(int ms = 300)
    {
        Thread.Sleep(ms);
        Run(() => Application.DoEvents());
    }

    /// <summary>
    /// Answers the next modal dialog; the handler returns false to leave a dialog for later.
    /// </summary>
    public static void Answer(Func<Form, bool> handler) => Answers.Enqueue(handler);

    public static void Answer(DialogResult result) => Answer(form =>
    {
        form.DialogResult = result;
        return true;
    });

    public static bool AllAnswered => Answers.IsEmpty;

    /// <summary>
    /// Types the path into a file dialog and presses its Open or Save button.
    /// </summary>
    public static void AnswerFile(string path) => Answer(form =>
    {
        if (form.GetType().Name != "DialogForm") return false;
        var name = form.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox));
        name.Text = path;
        Click(form.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open"));
        return true;
    });

    /// <summary>
    /// Types the text into an input box and presses OK.
    /// </summary>
    public static void AnswerText(string text) => Answer(form =>
    {
        Find<TextBox>(form).Text = text;
        Click(FindButton(form, "OK"));
        return true;
    });

    public static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(control, new object[] { EventArgs.Empty });

    public static T Find<T>(Control root, Func<T, bool>? match = null) where T : Control =>
        FindAll(root, match).FirstOrDefault() ?? throw new InvalidOperationException($"No {typeof(T).Name} found in {root.GetType().Name}.");

    public static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control root, Func<T, bool>? match = null) where T : Control
    {
        foreach (Control child in root.Controls)
        {
            if (child is T hit && (match == null || match(hit))) yield return hit;
            foreach (var deeper in FindAll(child, match)) yield return deeper;
        }
    }

    public static Button FindButton(Control root, string text) => Find<Button>(root, b => b.Text == text);

    /// <summary>
    /// The context menu that is open now.
    /// </summary>
    public static ContextMenuStrip OpenMenu()
    {
        var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager)
            .GetField("toolstrips", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!.GetValue(null)!;
        lock (strips) return strips.Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
    }

    private static void AnswerOpenDialog()
    {
        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (dialog == null || !Answers.TryPeek(out var handler)) return;
        if (handler(dialog)) Answers.TryDequeue(out _);
    }

    /// <summary>
    /// Answers the next message box, handing its text to the test.
    /// </summary>
    public static void AnswerMessage(Action<string> seen, DialogResult result = DialogResult.OK) => Answer(form =>
    {
        var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(form) as string;
        if (text == null) return false;
        seen(text);
        form.DialogResult = result;
        return true;
    });

    public static void ClearAnswers()
    {
        while (Answers.TryDequeue(out _)) { }
    }
}
