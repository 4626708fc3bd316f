namespace YoToPng.MessageBox
{
    /// <summary>
    /// The styles that MyMessageBox can show.
    /// </summary>
    enum MyMessageBoxStyle
    {
        OK = 0
    }
}
