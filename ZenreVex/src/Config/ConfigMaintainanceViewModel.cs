/*
 * Holds the filters view model for a configuration screen and raises a property-changed
 * notification each time it is replaced, so that bound views switch to the new instance.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        private FiltersMaintainaceViewModel filtersMaintainance;

        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return filtersMaintainance; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                filtersMaintainance = value;
                RaisePropertyChanged("FiltersMaintainance");
            }
        }
    }
}
