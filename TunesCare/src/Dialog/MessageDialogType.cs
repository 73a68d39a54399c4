namespace TunesCare.Dialog
{
    /// <summary>
    /// Names the template that MessageBoxTemplateSelector shows.
    /// </summary>
    public enum MessageDialogType
    {
        None,
        QuestionWithOKTemplate,
        QuestionWithOKCancelTemplate,
        InformationWithOKTemplate
    }

    public enum MessageDialogResult
    {
        None,
        OK,
        Cancel
    }
}
