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

    public static T Run<T>(Func<T> work)
    {
        T result = default!;
        Exception? error = null;
        Context.Send(_ =>
        {
            try { result = work(); }
            catch (Exception ex) { error = ex; }
        }, null);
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

    private static void AnswerOpenDialog()
    {
        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (dialog == null || !Answers.TryPeek(out var handler)) return;
        if (handler(dialog)) Answers.TryDequeue(out _);
    }

    public static void ClearAnswers()
    {
        while (Answers.TryDequeue(out _)) { }
    }
}
