using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A list of values, each checked or not, with a text describing the checked ones.
    /// </summary>
    public class CheckableListViewModel<T> : ObservableObject
    {
        private readonly Func<List<T>, string> toText;

        public CheckableListViewModel(List<T> checkedValues, List<T> allValues, Func<List<T>, string> toText, bool isAtLeastOneRequired = false)
        {
            this.toText = toText;
            IsAtLeastOneRequired = isAtLeastOneRequired;
            Items = allValues.Select(x => new CheckableItem(this, x, checkedValues.Contains(x))).ToList();
        }

        public bool IsAtLeastOneRequired { get; }

        public List<CheckableItem> Items { get; }

        public string Text => toText(GetModel());

        public List<T> GetModel()
        {
            return Items.Where(x => x.IsChecked).Select(x => x.Value).ToList();
        }

        private void OnItemChanged()
        {
            RaisePropertyChanged(nameof(Text));
        }

        public class CheckableItem : ObservableObject
        {
            private readonly CheckableListViewModel<T> owner;
            private bool isChecked;

            public CheckableItem(CheckableListViewModel<T> owner, T value, bool isChecked)
            {
                this.owner = owner;
                Value = value;
                this.isChecked = isChecked;
            }

            public T Value { get; }

            public bool IsChecked
            {
                get { return isChecked; }
                set
                {
                    // Unchecking the last checked item is refused when one is required.
                    if (!value && owner.IsAtLeastOneRequired && owner.Items.Count(x => x.IsChecked) == 1 && isChecked)
                    {
                        RaisePropertyChanged();
                        return;
                    }
                    isChecked = value;
                    RaisePropertyChanged();
                    owner.OnItemChanged();
                }
            }
        }
    }
}
