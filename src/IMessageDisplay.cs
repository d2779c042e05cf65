namespace AC
{
    /// <summary>
    /// Game service that shows short messages on screen, such as the animal hit messages.
    /// </summary>
    public interface IMessageDisplay
    {
        /// <summary>
        /// Shows string.Format(message, parameters). A leading Color in parameters is not a format
        /// argument: it sets the colour of the text.
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
