/*
 * Exposes LanguageHelper's list of languages for binding and a command that switches the
 * application language using the LCID of a CultureInfo passed as the command parameter; any other
 * parameter is ignored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Peldabex.UI;
using Peldabex.UI.Command;
using TunesCare.Helper;

namespace TunesCare.ViewModel
{
    public class LanguageViewModel : ViewModelBase
    {
        private List<LanguageInfo> infos;
        public List<LanguageInfo> Infos
        {
            get { return infos; }
            set {
                infos = value;
                RaisePropertyChanged("Infos");
            }
        }
        public LanguageViewModel()
        {
            // The empty list is replaced at once through the setter, which also raises the Infos
            // change.
            infos=new List<LanguageInfo>();
            Infos = LanguageHelper.GetInstance().LanguageInfos;
        }

        public RelayCommand ChangeLanguageCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    if (p is CultureInfo)
                    {
                        LanguageHelper.GetInstance().ChangeLanguage((p as CultureInfo).LCID);
                    }
                }, null);
            }
        }
    }
}
