/*
 * Holds the book list for the iBook page. The constructor fills it with 30 entries named "0" to
 * "29", all with the same format, size and time.
 */
using System.Collections.Generic;
using Peldabex.UI;


using System.Windows.Media.Animation;


namespace TunesCare.ViewModel
{
    public class iBookViewModel : ViewModelBase
    {
        private List<BookInfo> bookInfoList = new List<BookInfo>();

        public iBookViewModel()
        {
            for (int i = 0; i < 30; i++)
            {
                bookInfoList.Add(new BookInfo() { Format = "PDF", Name = i.ToString(), Size = "123K", Time = "2016-11-11" });
            }
        }

        public List<BookInfo> BookInfoList
        {
            get { return bookInfoList; }
            // Only replaces the field; no change notification is raised here.
            set { bookInfoList = value; }
        }

        public override void Dispose()
        {

        }
    }
}
