namespace CommonUtility
{
    /// <summary>
    /// The mail client a plug-in runs in; its name is sent as request_product and request_app.
    /// </summary>
    public enum PluginVender
    {
        Outlook
    }
}
