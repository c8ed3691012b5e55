/*
 * Holds the state a product selector view reads: a collection of plugin models, the selected
 * plugin and an X coordinate. Each setter stores the value, then calls OnPropertyChanged with its
 * property's name, without comparing to the old value.
 */
namespace Ixtelin.Welbevia.ViewModel
{
    using Model;
    using System.Collections.ObjectModel;
    using ViewModelCommon;

    public class ProductSelectorVM : ObservableObject
    {
        private ObservableCollection<PluginModel> collectionPlugin;
        /// <summary>
        /// Only replacing the whole collection goes through this setter; items added or removed
        /// inside it are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<PluginModel> objCollectionPlugin
        {
            get
            {
                return this.collectionPlugin;
            }
            set
            {
                this.collectionPlugin = value;
                // The name string must be changed along with any property rename.
                this.OnPropertyChanged("objCollectionPlugin");
            }
        }


        private PluginModel curentPlugin;
        public PluginModel CurentPlugin
        {
            get
            {
                return this.curentPlugin;
            }
            set
            {
                this.curentPlugin = value;
                this.OnPropertyChanged("CurentPlugin");
            }
        }

        private double pointX;
        public double PointX
        {
            get
            {
                return this.pointX;
            }
            set
            {
                this.pointX = value;
                this.OnPropertyChanged("PointX");
            }
        }

    }
}
