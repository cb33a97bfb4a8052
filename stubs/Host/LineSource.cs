// Host stand-in (a platform head, headless): standard input as one queue of lines shared by the console's commands and the questions the app asks (alerts, pickers, prompts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Inspection.Management.Host
{
    /// <summary>
    /// Reads standard input on its own thread into a queue. It is also installed as Console.In, so every reader
    /// in the process (the app's questions, the stand-ins' prompts) takes lines from the same queue, in order.
    /// A question waiting for its answer gets the next line before the console may take it as a command.
    /// </summary>
    public sealed class LineSource : TextReader
    {
        private sealed class Waiter
        {
            public string Line;
            public bool Done;
        }

        private readonly object _gate = new object();
        private readonly Queue<string> _lines = new Queue<string>();
        private readonly Queue<Waiter> _waiters = new Queue<Waiter>();
        private bool _ended;
        private string _partial;

        /// <summary>Called whenever a line arrives or the input ends (wakes the UI thread).</summary>
        public Action Arrived { get; set; }

        /// <summary>How many readers (questions) are waiting for a line now.</summary>
        public int Waiting
        {
            get
            {
                lock (_gate)
                    return _waiters.Count;
            }
        }

        public void Start(TextReader input)
        {
            var thread = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = input.ReadLine()) != null)
                        Add(line);
                }
                catch (Exception)
                {
                }
                End();
            })
            {
                IsBackground = true,
                Name = "stdin",
            };
            thread.Start();
        }

        public void Add(string line)
        {
            lock (_gate)
            {
                if (_waiters.Count > 0)
                {
                    var waiter = _waiters.Dequeue();
                    waiter.Line = line;
                    waiter.Done = true;
                    Monitor.PulseAll(_gate);
                }
                else
                {
                    _lines.Enqueue(line);
                }
            }
            Arrived?.Invoke();
        }

        public void End()
        {
            lock (_gate)
            {
                _ended = true;
                while (_waiters.Count > 0)
                {
                    var waiter = _waiters.Dequeue();
                    waiter.Done = true;
                }
                Monitor.PulseAll(_gate);
            }
            Arrived?.Invoke();
        }

        /// <summary>
        /// For the console: the next line as a command, unless a question is waiting for it (then false).
        /// At the end of input: true with a null line.
        /// </summary>
        public bool TryTakeCommand(out string line)
        {
            lock (_gate)
            {
                line = null;
                if (_waiters.Count > 0)
                    return false;
                if (_lines.Count > 0)
                {
                    line = _lines.Dequeue();
                    return true;
                }
                return _ended;
            }
        }

        /// <summary>An answer line, read off the calling thread (null at the end of input).</summary>
        public Task<string> ReadAnswerAsync() => Task.Run(() => ReadLine());

        /// <summary>Blocks until the next line (null at the end of input). Waiting readers are served in order.</summary>
        public override string ReadLine()
        {
            lock (_gate)
            {
                if (_partial != null)
                {
                    var rest = _partial;
                    _partial = null;
                    return rest.EndsWith("\n", StringComparison.Ordinal) ? rest.Substring(0, rest.Length - 1) : rest;
                }
                if (_waiters.Count == 0 && _lines.Count > 0)
                    return _lines.Dequeue();
                if (_ended)
                    return null;
                var waiter = new Waiter();
                _waiters.Enqueue(waiter);
                Arrived?.Invoke();
                while (!waiter.Done)
                    Monitor.Wait(_gate);
                return waiter.Line;
            }
        }

        public override int Peek()
        {
            lock (_gate)
            {
                if (_partial == null)
                {
                    if (_lines.Count == 0)
                        return -1;
                    _partial = _lines.Dequeue() + "\n";
                }
                return _partial.Length == 0 ? -1 : _partial[0];
            }
        }

        public override int Read()
        {
            lock (_gate)
            {
                if (_partial == null || _partial.Length == 0)
                {
                    _partial = null;
                    // Monitor.Wait inside ReadLine releases the (re-entered) lock while it waits.
                    var line = ReadLine();
                    if (line == null)
                        return -1;
                    _partial = line + "\n";
                }
                var c = _partial[0];
                _partial = _partial.Length == 1 ? null : _partial.Substring(1);
                return c;
            }
        }

        public override string ReadToEnd()
        {
            var text = new System.Text.StringBuilder();
            string line;
            while ((line = ReadLine()) != null)
                text.Append(line).Append('\n');
            return text.ToString();
        }
    }
}
