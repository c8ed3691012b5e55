/*
 * Offers a fixed set of eight mouse actions and tracks which one is selected. The constructor
 * fills the list with ids 0 to 7 and labels taken from the English or the other dictionary,
 * depending on the culture in the application settings, and then selects the first entry.
 * UpdateTranslations passes a culture change on to every entry, which rebuilds its own label from
 * its key. GetObjectType and Compare serve IBaseModel, and Compare treats two models as equal when
 * their selected entries show the same label.
 */
using Ixtelin.Welbevia.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtelin.Welbevia.Model
{
    public class MouseFunctionModel : ObservableObjectModel, IBaseModel
    {
        private List<MouseFunction> functions;
        private MouseFunction selectedFunction;

        public MouseFunctionModel()
        {
            functions = new List<MouseFunction>();
            // The culture is read once here; later culture changes reach the labels only through
            // UpdateTranslations. Each Id equals the entry's position in the list, so
            // functions[Id] finds that entry while the list is unchanged.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            { 
                // Each label is looked up by its key, lowercased and then title-cased, the same
                // way MouseFunction.UpdateTranslations does it. A key that is absent from the
                // dictionary makes First throw, so construction fails. Key is also stored so the
                // entry can rebuild its label later.
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Left_Click").First().Value.ToLower()), Id = 0, Key = "Left_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Right_Click").First().Value.ToLower()), Id = 1, Key = "Right_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Click").First().Value.ToLower()), Id = 2, Key = "Scroll_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mouse_Button_4").First().Value.ToLower()), Id = 3, Key = "Mouse_Button_4" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Mouse_Button_5").First().Value.ToLower()), Id = 4, Key = "Mouse_Button_5" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Double_Click").First().Value.ToLower()), Id = 5, Key = "Double_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Up").First().Value.ToLower()), Id = 6, Key = "Scroll_Up" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Scroll_Down").First().Value.ToLower()), Id = 7, Key = "Scroll_Down" });
            }
            else
            {
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Left_Click").First().Value.ToLower()), Id = 0, Key = "Left_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Right_Click").First().Value.ToLower()), Id = 1, Key = "Right_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Click").First().Value.ToLower()), Id = 2, Key = "Scroll_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mouse_Button_4").First().Value.ToLower()), Id = 3, Key = "Mouse_Button_4" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Mouse_Button_5").First().Value.ToLower()), Id = 4, Key = "Mouse_Button_5" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Double_Click").First().Value.ToLower()), Id = 5, Key = "Double_Click" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Up").First().Value.ToLower()), Id = 6, Key = "Scroll_Up" });
                functions.Add(new MouseFunction() { Function = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Scroll_Down").First().Value.ToLower()), Id = 7, Key = "Scroll_Down" });
            }
            // The default selection is the entry with id 0, so SelectedFunction is non-null after
            // construction.
            selectedFunction = functions[0];
        }

        /// <summary>
        /// Labels are updated in place on the same objects. SelectedFunction refers to one of them,
        /// so its label changes as well.
        /// </summary>
        public void UpdateTranslations()
        {
            foreach(MouseFunction function in functions)
            {
                function.UpdateTranslations();
            }
        }

        public List<MouseFunction> Functions
        {
            get
            {
                return functions;
            }

            set
            {
                // Reference comparison: assigning a different list with the same contents still
                // raises the notification. SelectedFunction stays as it is when the list is
                // replaced.
                if (functions != value)
                {
                    List<MouseFunction> oldValue = functions;
                    functions = value;
                    OnPropertyChanged("Functions", oldValue, value);
                }
            }
        }

        public MouseFunction SelectedFunction
        {
            get
            {
                return selectedFunction;
            }

            set
            {
                // Reference comparison. An entry that merely has the same label counts as a
                // different selection.
                if (selectedFunction != value)
                {
                    MouseFunction oldValue = selectedFunction;
                    selectedFunction = value;
                    OnPropertyChanged("SelectedFunction", oldValue, value);
                }
            }
        }

        public System.Type GetObjectType()
        {
            // Returns the runtime type, so a derived class reports its own type.
            return GetType();
        }

        public bool Compare(object obj)
        {
            if (obj == null)
                return false;
            // Only an exact MouseFunctionModel qualifies, so derived types compare as false.
            // Labels are compared instead of ids, so models built under different cultures differ
            // even when they select the same id. Both SelectedFunction values must be non-null.
            if (obj.GetType() == typeof(MouseFunctionModel) && this.SelectedFunction.Function == ((MouseFunctionModel)obj).SelectedFunction.Function)
                return true;
            return false;
        }
    }
}
