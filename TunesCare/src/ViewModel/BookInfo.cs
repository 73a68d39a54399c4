/*
 * Four plain string properties; Size and Time are text, not numbers.
 */
namespace TunesCare.ViewModel
{
    public class BookInfo
    {
        public string Format { get; set; }

        public string Name { get; set; }

        public string Size { get; set; }

        public string Time { get; set; }
    }
}
