/*
 * Runs the program inside a pseudo-terminal created by the Unix script command, feeds it raw key
 * sequences through standard input, and collects everything it prints into a buffer. A background
 * thread fills the buffer while Expect polls it under the same lock and advances a mark past each
 * match, so text can only be matched after the previously matched text. Choose keeps its own copy
 * of the main menu cursor position, which has to match the program's cursor. SaveAndExit or
 * Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit.Sdk;

namespace ConsoleApp5.Tests
{
    /// <summary>
    /// Runs the built ConsoleApp5.dll under `script` in a pseudo-terminal, in the given working
    /// directory, types keys and waits for the text the program prints.
    /// </summary>
    sealed class Terminal : IDisposable
    {
        /// <summary>
        /// Enter is a carriage return, Down and Up are the ANSI cursor key sequences, Escape is a
        /// bare ESC, and AnyKey is an ordinary letter.
        /// </summary>
        public const string Enter = "\r", Down = "\u001b[B", Up = "\u001b[A", Escape = "\u001b", AnyKey = "x";

        /// <summary>
        /// Must list the program's main menu items in display order, since Choose counts arrow
        /// presses by index.
        /// </summary>
        static readonly string[] Menu = { "создать словарь", "добавить слово и перевод", "заменить слово или перевод", "удалить слово или перевод", "найти перевод слова", "удалить словарь", "добавить в избранное", "сохранить и выйти" };

        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// mark is where the next Expect starts searching; menuIndex is the program's main menu
        /// cursor position as last moved.
        /// </summary>
        int mark, menuIndex;

        public Terminal(string workingDirectory)
        {
            var info = new ProcessStartInfo("script")
            {
                WorkingDirectory = workingDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardInputEncoding = new UTF8Encoding(false),
                StandardOutputEncoding = Encoding.UTF8,
            };
            // script flags: -q quiet, -f flush output at once, -e return the child's exit code, -c
            // run the command that follows.
            info.ArgumentList.Add("-qfec");
            // Runs the assembly that declares Dictionary, which is the program under test.
            info.ArgumentList.Add($"dotnet '{typeof(Dictionary).Assembly.Location}'");
            // The typescript file script would keep is thrown away.
            info.ArgumentList.Add("/dev/null");
            info.Environment["TERM"] = "xterm";
            // A UTF-8 locale lets Cyrillic input and output pass through the terminal intact.
            info.Environment["LANG"] = "C.UTF-8";
            process = Process.Start(info);
            // The reader runs as a background thread so it cannot keep the test process alive, and
            // it stops when Read returns 0 at end of output.
            new Thread(() =>
            {
                var buffer = new char[4096];
                int read;
                while ((read = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (output) output.Append(buffer, 0, read);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Waits for text printed after the last text waited for.</summary>
        public void Expect(string text)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                lock (output)
                {
                    // Ordinal search starting at mark; an empty text matches at mark at once.
                    int found = output.ToString().IndexOf(text, mark, StringComparison.Ordinal);
                    if (found >= 0)
                    {
                        mark = found + text.Length;
                        return;
                    }
                    if (DateTime.UtcNow > deadline)
                    {
                        // The failure message shows only the output printed since the last match.
                        throw new XunitException($"'{text}' not printed; the program printed after the last step:\n{output.ToString(mark, output.Length - mark)}");
                    }
                }
                Thread.Sleep(20);
            }
        }

        public void Send(string keys)
        {
            // Waits 50 ms before writing and flushes afterwards, so each call's keys reach the
            // program as a separate write.
            Thread.Sleep(50);
            process.StandardInput.Write(keys);
            process.StandardInput.Flush();
        }

        public void Press(string keys, string expect)
        {
            Send(keys);
            Expect(expect);
        }

        /// <summary>Moves the main menu's cursor, which stays where it was left, to item and opens it.</summary>
        public void Choose(string item, string expect)
        {
            // The menu must be showing with the cursor where it was last left before any key is
            // sent.
            Expect("> " + Menu[menuIndex]);
            int target = Array.IndexOf(Menu, item);
            while (menuIndex != target)
            {
                // Example: going from index 1 to 4 sends three Downs and waits for items 2, 3 and
                // 4 in turn.
                string key = target > menuIndex ? Down : Up;
                menuIndex += target > menuIndex ? 1 : -1;
                Press(key, "> " + Menu[menuIndex]);
            }
            Press(Enter, expect);
        }

        public void SaveAndExit()
        {
            // An empty expected text returns at once, so the wait relies on the process exit
            // below.
            Choose("сохранить и выйти", "");
            if (!process.WaitForExit(30000))
            {
                throw new XunitException("the program did not exit after 'сохранить и выйти'");
            }
            // With -e, script exits with the program's own exit code.
            if (process.ExitCode != 0)
            {
                throw new XunitException($"the program exited with {process.ExitCode}:\n{output}");
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Kills the whole tree, so the dotnet child of script dies along with it when a
                // test ends mid-menu.
                process.Kill(true);
            }
            process.Dispose();
        }
    }
}
