using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MacroDeck.Windows
{
    /// <summary>
    /// Members that newer .NET has and .NET Framework 4.8 lacks, so the code written for them
    /// builds and runs here. PlaceholderText keeps what was set; the folder dialog has no title
    /// choice here.
    /// </summary>
    internal static class Net48Compat
    {
        private static readonly ConditionalWeakTable<TextBox, StrongBox<string>> _placeholders = new();

        extension(TextBox textBox)
        {
            public string PlaceholderText
            {
                get => _placeholders.TryGetValue(textBox, out var text) ? text.Value : string.Empty;
                set
                {
                    _placeholders.AddOrUpdate(textBox, new StrongBox<string>(value));
                }
            }
        }

        extension(FolderBrowserDialog dialog)
        {
            public bool UseDescriptionForTitle
            {
                get => false;
                set { }
            }
        }

        extension<TKey, TValue>(ConditionalWeakTable<TKey, TValue> table) where TKey : class where TValue : class
        {
            public void AddOrUpdate(TKey key, TValue value)
            {
                lock (table)
                {
                    table.Remove(key);
                    table.Add(key, value);
                }
            }
        }
    }
}
