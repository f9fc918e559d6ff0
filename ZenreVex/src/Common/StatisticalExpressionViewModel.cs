using System;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a StatisticalExpression: Value, and Verify that parses it against the stats (filters
    /// by name) and tells IsVerified and the error; a change of Value clears IsVerified.
    /// </summary>
    public class StatisticalExpressionViewModel : ObservableObject
    {
        private string value;
        private bool isVerified;
        private string error;
        private bool isEnabled;

        public StatisticalExpressionViewModel(StatisticalExpression model, bool isEnabled, Action<StatisticalExpressionViewModel> onChanged)
        {
            value = model?.Value;
            this.isEnabled = isEnabled;
            if (onChanged != null)
                PropertyChanged += (s, e) => onChanged(this);
        }

        /// <summary>Verify asks for a condition (a comparison or a logical expression).</summary>
        public bool ShouldBeBoolean { get; set; }

        /// <summary>Tells whether a stat name is known; by default a filter of that name.</summary>
        public Func<string, bool> IsKnownStat { get; set; } = x => RangeResearch.RangeReportBuilder.FindFilter(x) != null;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; RaisePropertyChanged(); }
        }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                RaisePropertyChanged();
                IsVerified = false;
            }
        }

        public bool IsVerified
        {
            get { return isVerified; }
            private set { isVerified = value; RaisePropertyChanged(); }
        }

        public string Error
        {
            get { return error; }
            private set { error = value; RaisePropertyChanged(); }
        }

        public ICommand VerifyCommand => new RelayCommand(Verify);

        public void Verify()
        {
            string message;
            var compiled = GetModel().Compile(IsKnownStat, ShouldBeBoolean, out message);
            Error = message;
            IsVerified = compiled != null;
        }

        public StatisticalExpression GetModel()
        {
            return new StatisticalExpression { Value = Value };
        }
    }
}
