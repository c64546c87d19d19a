/*
 * Plain data holders for download filter and share settings, with no logic or validation of their
 * own. AutoDownloadFileFilterInfo pairs one AutoDownloadFilterInfo for photos with one for videos.
 * Each AutoDownloadFilterInfo carries tag, rating and size criteria as strings, two enum options,
 * share owner and name, and one enable flag per criterion. ProviderConfigShareInfo pairs a user
 * name with a share name, both supplied at construction.
 */
namespace DrariFen.Utility
{
    public class AutoDownloadFileFilterInfo
    {
        /// <summary>
        /// Both filters are created eagerly, so Photo and Video are non-null until a caller assigns
        /// null through a setter.
        /// </summary>
        private AutoDownloadFilterInfo _photo = new AutoDownloadFilterInfo();
        private AutoDownloadFilterInfo _video = new AutoDownloadFilterInfo();
        
        public AutoDownloadFilterInfo Photo
        {
            get
            {
                return _photo;
            }
            set
            {
                _photo = value;
            }
        }

        public AutoDownloadFilterInfo Video
        {
            get
            {
                return _video;
            }
            set
            {
                _video = value;
            }
        }
    }

    /// <summary>
    /// Each criterion is kept as a string plus a separate bool flag. No setter reads another field.
    /// </summary>
    public class AutoDownloadFilterInfo
    {
        /// <summary>
        /// String fields start as empty strings rather than null, so callers can read them before
        /// anything is assigned.
        /// </summary>
        private string _tags = string.Empty;
        private string _rating = string.Empty;
        private string _filesize = string.Empty;
        /// <summary>
        /// The enum fields have no initializer and start at their type's zero value, whichever
        /// member that is.
        /// </summary>
        private AutoDownloadFilterOptions _filterOption;
        private AutoDownloadFilterBySizeOptions _fileSizeOptions;
        private string _shareOwner = string.Empty;
        private string _shareName = string.Empty;

        /// <summary>
        /// The flags are independent of the values. Setting a flag false does not clear its Tags,
        /// Rating or Filesize string, and setting it true does not check that a value exists.
        /// </summary>
        private bool _tagsEnabled = false;
        private bool _ratingEnabled = false;
        private bool _sizeEnabled = false;

        public string Tags
        {
            get
            {
                return _tags;
            }
            set
            {
                _tags = value;
            }
        }

        public string Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                _rating = value;
            }
        }

        public string Filesize
        {
            get
            {
                return _filesize;
            }
            set
            {
                _filesize = value;
            }
        }

        public AutoDownloadFilterOptions FilterOption
        {
            get
            {
                return _filterOption;
            }
            set
            {
                _filterOption = value;
            }
        }

        public AutoDownloadFilterBySizeOptions FileSizeOptions
        {
            get
            {
                return _fileSizeOptions;
            }
            set
            {
                _fileSizeOptions = value;
            }
        }

        public string ShareOwner
        {
            get
            {
                return _shareOwner;
            }
            set
            {
                _shareOwner = value;
            }
        }

        public string ShareName
        {
            get
            {
                return _shareName;
            }
            set
            {
                _shareName = value;
            }
        }
        public bool TagsEnabled
        {
            get
            {
                return _tagsEnabled;
            }
            set
            {
                _tagsEnabled = value;
            }
        }
        public bool RatingEnabled
        {
            get
            {
                return _ratingEnabled;
            }
            set
            {
                _ratingEnabled = value;
            }
        }
        public bool SizeEnabled
        {
            get
            {
                return _sizeEnabled;
            }
            set
            {
                _sizeEnabled = value;
            }
        }
    }

    public class ProviderConfigShareInfo
    {
        /// <summary>
        /// There is no parameterless constructor, so every instance starts with both values
        /// supplied, though the setters can replace them later.
        /// </summary>
        private string _userName;
        private string _shareName;

        /// <summary>
        /// Arguments are stored as given, null included.
        /// </summary>
        public ProviderConfigShareInfo(string userName, string shareName)
        {
            _userName = userName;
            _shareName = shareName;
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public string ShareName
        {
            get
            {
                return _shareName;
            }
            set
            {
                _shareName = value;
            }
        }
    }
}
