// Stand-in for Plugin.Clipboard (not served): CrossClipboard.Current keeps the copied text in this process's memory (the machine's clipboard is not touched).
namespace Plugin.Clipboard
{
    using System;

    /// <summary>The clipboard: text put there is read back until something else is put there.</summary>
    public interface IClipboard
    {
        /// <summary>Puts <paramref name="text"/> on the clipboard.</summary>
        void SetText(string text);

        /// <summary>The text on the clipboard (null when nothing was put there).</summary>
        string GetText();
    }

    /// <summary>The clipboard of the platform.</summary>
    public static class CrossClipboard
    {
        private static readonly Lazy<IClipboard> Default = new Lazy<IClipboard>(() => new MemoryClipboard());
        private static IClipboard _current;

        /// <summary>The clipboard (by default <see cref="MemoryClipboard"/>); a host may set its own.</summary>
        public static IClipboard Current
        {
            get => _current ?? Default.Value;
            set => _current = value;
        }
    }

    /// <summary>A clipboard held in this process's memory.</summary>
    public sealed class MemoryClipboard : IClipboard
    {
        private readonly object _gate = new object();
        private string _text;

        public void SetText(string text)
        {
            lock (_gate)
                _text = text;
        }

        public string GetText()
        {
            lock (_gate)
                return _text;
        }
    }
}
