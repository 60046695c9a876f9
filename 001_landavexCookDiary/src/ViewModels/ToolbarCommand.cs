using System;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// A command shown in the toolbar with its text and an optional image. ShowText is false for
    /// commands shown by their image only, like the sort commands.
    /// </summary>
    public class ToolbarCommand : RelayCommand
    {
        public ToolbarCommand(Action execute)
            : this(execute, null, null, null, false)
        {
        }

        public ToolbarCommand(Action execute, string text, bool showText)
            : this(execute, null, text, null, showText)
        {
        }

        public ToolbarCommand(Action execute, string text, string imageSource, bool showText)
            : this(execute, null, text, imageSource, showText)
        {
        }

        public ToolbarCommand(Action execute, Func<bool> canExecute, string text, bool showText)
            : this(execute, canExecute, text, null, showText)
        {
        }

        public ToolbarCommand(Action execute, Func<bool> canExecute, string text, string imageSource, bool showText)
            : base(execute, canExecute)
        {
            Text = text;
            ImageSource = imageSource;
            ShowText = showText;
        }

        public string Text { get; private set; }

        public string ImageSource { get; private set; }

        public bool ShowText { get; private set; }
    }
}
