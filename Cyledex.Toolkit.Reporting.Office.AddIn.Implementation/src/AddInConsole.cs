/*
 * Keeps a log of every line written and mirrors it into one console window. WriteLine always
 * appends to the shared buffer but copies the whole buffer into the window only while it is open.
 * Show reuses an open window and otherwise builds a new one whose Closed event clears the flag.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public static class AddInConsole    
    {
        private static readonly StringBuilder _consoleStringBuilder = new StringBuilder();
        private static bool _isOpen;

        public static AddInConsoleWindow Instance { get; private set; }

        [MemberNotNullWhen(true, nameof(Instance))]
        public static bool IsOpen
        {
            [MemberNotNullWhen(true, nameof(Instance))]
            get => _isOpen;

            [MemberNotNullWhen(true, nameof(Instance))]
            private set => _isOpen = value;
        }
        
        public static void Show()
        {
            if (IsOpen)  
            {
                Instance.Activate();
                return;
            }

            var sw = Stopwatch.StartNew();

            Instance = new AddInConsoleWindow();

            Instance.Closed += (s, eargs) =>
            {
                IsOpen = false; 
            };

            Instance.ContentRendered += (s, eargs) =>
            {
                sw.Stop();
                WriteLine($"Console window rendered in {sw.ElapsedMilliseconds} ms.");
            };

            // Set before showing so the render-time WriteLine pushes the earlier buffered text
            // into the new window.
            IsOpen = true;
            Instance.Show(); 
        }

        public static void WriteLine(string text)
        {
            _consoleStringBuilder.AppendLine(text);
            if (IsOpen)
            {
                Instance.ConsoleText = _consoleStringBuilder.ToString();
            }
        }
    }
}
