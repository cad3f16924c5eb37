namespace GameStateManagement
{
    /// <summary>
    /// A popup message box with the A = ok, B = cancel hints: the tip box under the name the
    /// menus use for it.
    /// </summary>
    class MessageBoxScreen : TipScreen
    {
        public MessageBoxScreen(string message)
            : base(message)
        { }
    }
}
