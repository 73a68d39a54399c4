namespace TunesCare.Dialog
{
    /// <summary>
    /// What the feedback dialog sends.
    /// </summary>
    public class ReportInfo
    {
        public string ReportEmail { get; set; }

        public string Content { get; set; }
    }
}
