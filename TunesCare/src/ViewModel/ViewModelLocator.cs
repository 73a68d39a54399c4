/*
 * Process-wide singleton that lazily creates and caches one instance each of the update,
 * install-component and language view models, so every caller shares the same view model state.
 */
namespace TunesCare.ViewModel
{
    public class ViewModelLocator
    {
        private static ViewModelLocator Instance;
        private static readonly object _lock = new object();
        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the first check from each creating one.
        /// </summary>
        public static ViewModelLocator GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null)
                    {
                        Instance = new ViewModelLocator();
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the locator.
        /// </summary>
        private ViewModelLocator()
        {
        }

        private UpdateViewModel update;
        public UpdateViewModel Update
        {
            get
            {
                // Each view model is created on first read and the same instance is returned
                // afterwards.
                if (update == null)
                {
                    update = new UpdateViewModel();
                }
                return update;
            }
        }
        private InstallComponentViewModel installComponent;
        public InstallComponentViewModel InstallComponent
        {
            get
            {
                if (installComponent == null)
                {
                    installComponent = new InstallComponentViewModel();
                }
                return installComponent;
            }
        }

        private LanguageViewModel language;
        public LanguageViewModel Language
        {
            get
            {
                if (language == null)
                {
                    language = new LanguageViewModel();
                }
                return language;
            }
        }
    }
}
