/*
 * A bindable mat entry whose setters each compare the incoming value with the stored field and,
 * only when they differ, store it and call OnPropertyChanged with the property name, the old value
 * and the new value. UpdateTranslations replaces the name with an upper-cased entry from one of
 * two dictionaries on the ApplicationSetting instance, picked by the current culture and keyed by
 * LanguageKey. GetDummyBinding builds three sample entries on every read. LanguageKey must be set
 * before UpdateTranslations changes anything.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtelin.Welbevia.Model
{
    public class ZalriNo : ObservableObjectModel
    {

        #region Get Set

        /// <summary>
        /// Backs MatName, but UpdateTranslations writes this field directly and skips the setter's
        /// equality check.
        /// </summary>
        private string name;
        private string mat_image;
        private string mat_link;
        /// <summary>
        /// The getter hands out this same list, so calling Add on it changes the contents without
        /// any change notification; only assigning a different list through the setter raises one.
        /// </summary>
        private List<string> mat_size_images;
        private string mat_type;
        /// <summary>
        /// isselected and isdefault are not touched by the constructor and start as false.
        /// </summary>
        private bool isaddbutton;
        private bool isselected;
        private bool isdefault;
        private string calibrationdate;
        private string matnameid;
        private bool isCalibrated;
        /// <summary>
        /// Never assigned in the constructor, so MatID starts as Guid.Empty; languageKey likewise
        /// starts null, which makes UpdateTranslations do nothing.
        /// </summary>
        private Guid matid;
        private string languageKey;

        #endregion


        /// <summary>
        /// Most strings start empty rather than null, but calibrationdate and matnameid start null.
        /// The list is created here so MatSizeImages.Add works at once, which GetDummyBinding
        /// depends on.
        /// </summary>
        public ZalriNo()
        {
            this.name = string.Empty;
            this.mat_image = string.Empty;
            this.mat_link = string.Empty;
            this.mat_size_images = new List<string>();
            this.mat_type = string.Empty;
            this.isaddbutton = false;
            this.calibrationdate = null;
            this.matnameid = null;
            this.isCalibrated = false;
        }
        public string LanguageKey
        {
            get
            {
                return this.languageKey;
            }
            set
            {
                // String inequality compares text, so assigning equal text again raises no
                // notification.
                if (this.languageKey != value)
                {
                    string oldValue = this.languageKey;
                    this.languageKey = value;
                    OnPropertyChanged("LanguageKey", oldValue, value);
                }
            }
        }

        public string MatName
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    string oldValue = this.name;
                    this.name = value;
                    OnPropertyChanged("MatName", oldValue, value);
                }
            }
        }

        public string MatImage
        {
            get
            {
                return this.mat_image;
            }
            set
            {
                if (this.mat_image != value)
                {
                    string oldValue = this.mat_image;
                    this.mat_image = value;
                    OnPropertyChanged("MatImage", oldValue, value);
                }
            }
        }

        public List<string> MatSizeImages
        {
            get
            {
                return this.mat_size_images;
            }
            set
            {
                // List inequality compares references: a different list with identical items still
                // raises a notification, while reassigning the same list raises none.
                if (this.mat_size_images != value)
                {
                    var oldValue = this.mat_size_images;
                    this.mat_size_images = value;
                    OnPropertyChanged("MatSizeImages", oldValue, value);
                }
            }
        }

        public string MatType
        {
            get
            {
                return this.mat_type;
            }
            set
            {
                if (this.mat_type != value)
                {
                    string oldValue = this.mat_type;
                    this.mat_type = value;
                    OnPropertyChanged("MatType", oldValue, value);
                }
            }
        }
        public string MatLink
        {
            get
            {
                return this.mat_link;
            }
            set
            {
                if (this.mat_link != value)
                {
                    string oldValue = this.mat_link;
                    this.mat_link = value;
                    OnPropertyChanged("MatLink", oldValue, value);
                }
            }
        }
        public bool IsAddButton
        {
            get
            {
                return this.isaddbutton;
            }
            set
            {
                if (this.isaddbutton != value)
                {
                    bool oldValue = this.isaddbutton;
                    this.isaddbutton = value;
                    OnPropertyChanged("IsAddButton", oldValue, value);
                }
            }
        }
        public bool IsSelected
        {
            get
            {
                return this.isselected;
            }
            set
            {
                if (this.isselected != value)
                {
                    bool oldValue = this.isselected;
                    this.isselected = value;
                    OnPropertyChanged("IsSelected", oldValue, value);
                }
            }
        }
        public bool IsDefault
        {
            get
            {
                return this.isdefault;
            }
            set
            {
                if (this.isdefault != value)
                {
                    bool oldValue = this.isdefault;
                    this.isdefault = value;
                    OnPropertyChanged("IsDefault", oldValue, value);
                }
            }
        }

        public string CalibrationDate
        {
            get
            {
                return this.calibrationdate;
            }
            set
            {
                if (this.calibrationdate != value)
                {
                    string oldValue = this.calibrationdate;
                    this.calibrationdate = value;
                    OnPropertyChanged("CalibrationDate", oldValue, value);
                }
            }
        }

        public string MatNameID
        {
            get
            {
                return this.matnameid;
            }
            set
            {
                if (this.matnameid != value)
                {
                    string oldValue = this.matnameid;
                    this.matnameid = value;
                    OnPropertyChanged("MatNameID", oldValue, value);
                }
            }
        }

        public bool IsCalibrated
        {
            get
            {
                return this.isCalibrated;
            }
            set
            {
                if (this.isCalibrated != value)
                {
                    bool oldValue = this.isCalibrated;
                    this.isCalibrated = value;
                    OnPropertyChanged("IsCalibrated", oldValue, value);
                }
            }
        }

        public Guid MatID
        {
            get
            {
                return this.matid;
            }
            set
            {
                // Guid inequality compares values, so assigning an equal Guid raises nothing.
                if (this.matid != value)
                {
                    Guid oldValue = this.matid;
                    this.matid = value;
                    OnPropertyChanged("MatID", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Looks up the LanguageKey in a culture-chosen dictionary and stores the upper-cased
        /// result as the name; it does nothing while LanguageKey is null.
        /// </summary>
        public void UpdateTranslations()
        {
            if (this.languageKey != null)
            {
                string oldValue = this.name;
                // Only the exact string "en-US" selects EnglishDictionary; any other culture
                // string uses OthersDictionary. First throws InvalidOperationException when no
                // entry has the key, and the name is then left unchanged because the assignment is
                // never reached. For example, a key mapped to "Speed" makes the name "SPEED".
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    this.name = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == this.languageKey).First().Value.ToUpper();
                else
                    this.name = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == this.languageKey).First().Value.ToUpper();
                // Raised even when the translated name equals the old one, since no comparison is
                // made before this call.
                OnPropertyChanged("MatName", oldValue, this.name);
            }
        }

        /// <summary>
        /// Each read builds new instances in a new collection, so two reads never share objects and
        /// edits to one result are not seen by the next.
        /// </summary>
        public ObservableCollection<ZalriNo> GetDummyBinding
        {
            get
            {
                ObservableCollection<ZalriNo> dummy = new ObservableCollection<ZalriNo>();

                ZalriNo temp = new ZalriNo();
                temp.MatName = "Ixtelin Goliathus Speed";
                temp.MatImage = "Images/IXTELIN11_MM_Goliathus_speed.png";
                temp.MatLink = "http://google.com";               
                temp.MatSizeImages.Add("Images/IXTELIN11_MM_Goliathus_speed_icon.png");
                // Writes the field directly, so no MatType notification fires; the value already
                // equals what the constructor set.
                temp.mat_type = string.Empty;
                dummy.Add(temp);
                ZalriNo temp1 = new ZalriNo();
                temp1.MatName = "Ixtelin Kabuto";
                temp1.MatImage = "Images/IXTELIN11_MM_Kabuto.png";
                temp1.MatLink = "http://google.com";
                temp1.MatSizeImages.Add("Images/IXTELIN11_MM_Kabuto_icon.png");
                temp1.mat_type = string.Empty;
                dummy.Add(temp1);
                ZalriNo temp2 = new ZalriNo();
                temp2.MatName = "Ixtelin Vespula (Speed)";
                temp2.MatImage = "Images/IXTELIN11_MM_Vespula_speed.png";
                temp2.MatLink = "http://google.com";
                temp2.MatSizeImages.Add("Images/IXTELIN11_MM_Vespula1_icon.png");
                temp2.mat_type = string.Empty;
                dummy.Add(temp2);
                return dummy;
            }
            // Assignments to this property are discarded.
            set { }
        }
      

    }
}
