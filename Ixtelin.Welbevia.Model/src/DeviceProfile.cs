/*
 * Holds one profile's name and identifier and raises a change notification, with the old and new
 * values, whenever either property is set to a different value.
 */
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Welbevia.Model
{
    public class DeviceProfile : ObservableObjectModel
    {
        public DeviceProfile() : base()
        {
            name = "";
            id = new Guid();
        }

        private string name;
        public string ProfileName
        {
            get { return name; }
            set
            {
                // Strings compare by content here, so assigning an equal string raises no
                // notification.
                if (name != value)
                {
                    var oldValue = name;
                    name = value;
                    OnPropertyChanged(nameof(ProfileName), oldValue, value);

                }
            }
        }

        private Guid id;
        public Guid ProfileId
        {
            get { return id; }
            set
            {
                // Setting the identifier to the value it already has raises no notification.
                if(id != value)
                {
                    var oldValue = id;
                    id = value;
                    OnPropertyChanged(nameof(ProfileId), oldValue, value);
                }
            }
        }
    }
}
