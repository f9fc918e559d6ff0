/*
 * Holds an editable copy of a report's date range for a selection dialog, and passes a new
 * ReportDateRange to DateRangeChanged subscribers only when the user applies a changed range.
 * SetModel copies a model into the properties with the change handler muted, and GetModel builds a
 * model back from them. OnModelChanged ticks the matching choice when a count or date text is
 * edited, then recomputes the highlighted SelectedDateStart/End. Closing the dialog without Cancel
 * applies the edits, while Cancel restores LastAppliedDateRange. The isClosing flag keeps those
 * two paths from setting each other off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    /// <summary>
    ///     This class is used when user want to change date range in the report
    ///     Filter Plan: There is a read-only date range displayed to user, and user can click on it to make a new selection
    ///     Then this view model is used to edit before the actual change happens
    ///     When user Cancel the date range selection, all edits are tossed away
    /// </summary>
    public class ReportDateRangeViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Raised by Apply with the new model, only when that model differs by Equals from
        /// LastAppliedDateRange.
        /// </summary>
        public event Action<ReportDateRange> DateRangeChanged;
        /// <summary>
        /// The range last applied, or the one given to the constructor; Cancel restores it and
        /// Apply compares against it.
        /// </summary>
        public ReportDateRange         LastAppliedDateRange;
        
        /// <summary>
        /// Used both to format DateStarts/DateEnds in SetModel and to parse them exactly in
        /// GetModel, validation and the indexer. Because it is a static field, changing it affects
        /// every instance.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";

        /// <summary>
        /// Shows the applied range; the edits follow the user's choice (OnModelChanged).
        /// </summary>
        public ReportDateRangeViewModel(ReportDateRange model)
        {
            // Choices offered for the hour and day counts: 1 through 24 and 1 through 31.
            AvailableHours = Enumerable.Range(1, 24).ToList();
            AvailableDays = Enumerable.Range(1, 31).ToList();
            LastAppliedDateRange = model;
            SetModel(model);
            // Subscribed only after SetModel, so loading the initial model never ticks a choice or
            // recomputes dates through this handler.
            PropertyChanged += OnModelChanged;
        }

        #region Properties

        private bool isDialogOpened;
        /// <summary>
        /// True only while SetModel copies values in, so that OnModelChanged ignores the
        /// notifications this causes.
        /// </summary>
        private bool modelChanged;
        /// <summary>
        /// Set during Apply and Cancel, so that their closing of the dialog does not make the
        /// IsDialogOpened setter run Apply again.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// The span highlighted in the date picker, filled by SetSelectedDates; ToString builds the
        /// caption from it.
        /// </summary>
        private DateTime selectedDateStart;
        private DateTime selectedDateEnd;
        private bool allTime;
        private bool today;
        private bool yesterday;
        private bool thisWeek;
        private bool lastWeek;
        private bool thisMonth;
        private bool lastMonth;
        private bool thisYear;
        private bool lastYear;
        private bool isLastHoursSelected;
        private bool isLastDaysSelected;
        private bool isSpecificDatesSelected;
        private int lastHoursCount;
        private int lastDaysCount;
        /// <summary>
        /// Date texts exactly as typed in DateFormat; they may fail to parse, which the indexer and
        /// AreEnteredDatesCorrect report.
        /// </summary>
        private string dateStarts;
        private string dateEnds;

        public List<int> AvailableHours { get; set; }

        public List<int> AvailableDays { get; set; }

        public DateTime SelectedDateStart
        {
            get { return selectedDateStart; }
            set
            {
                selectedDateStart = value;
                RaisePropertyChanged("SelectedDateStart");
            }
        }

        public DateTime SelectedDateEnd
        {
            get { return selectedDateEnd; }
            set
            {
                selectedDateEnd = value;
                RaisePropertyChanged("SelectedDateEnd");
            }
        }

        #region other date fields

        public bool AllTime
        {
            get { return allTime; }
            set
            {
                allTime = value;
                RaisePropertyChanged("AllTime");
            }
        }

        public bool Today
        {
            get { return today; }
            set
            {
                today = value;
                RaisePropertyChanged("Today");
            }
        }

        public bool Yesterday
        {
            get { return yesterday; }
            set
            {
                yesterday = value;
                RaisePropertyChanged("Yesterday");
            }
        }

        public bool ThisWeek
        {
            get { return thisWeek; }
            set
            {
                thisWeek = value;
                RaisePropertyChanged("ThisWeek");
            }
        }

        public bool LastWeek
        {
            get { return lastWeek; }
            set
            {
                lastWeek = value;
                RaisePropertyChanged("LastWeek");
            }
        }

        public bool ThisMonth
        {
            get { return thisMonth; }
            set
            {
                thisMonth = value;
                RaisePropertyChanged("ThisMonth");
            }
        }

        public bool LastMonth
        {
            get { return lastMonth; }
            set
            {
                lastMonth = value;
                RaisePropertyChanged("LastMonth");
            }
        }

        public bool ThisYear
        {
            get { return thisYear; }
            set
            {
                thisYear = value;
                RaisePropertyChanged("ThisYear");
            }
        }

        public bool LastYear
        {
            get { return lastYear; }
            set
            {
                lastYear = value;
                RaisePropertyChanged("LastYear");
            }
        }

        public bool IsLastHoursSelected
        {
            get { return isLastHoursSelected; }
            set
            {
                isLastHoursSelected = value;
                RaisePropertyChanged("IsLastHoursSelected");
            }
        }
        
        public bool IsLastDaysSelected
        {
            get { return isLastDaysSelected; }
            set
            {
                isLastDaysSelected = value;
                RaisePropertyChanged("IsLastDaysSelected");
            }
        }

        public bool IsSpecificDatesSelected
        {
            get { return isSpecificDatesSelected; }
            set
            {
                isSpecificDatesSelected = value;
                RaisePropertyChanged("IsSpecificDatesSelected");
            }
        }

        public int LastHoursCount
        {
            get { return lastHoursCount; }
            set
            {
                lastHoursCount = value;
                RaisePropertyChanged("LastHoursCount");
            }
        }

        public int LastDaysCount
        {
            get { return lastDaysCount; }
            set
            {
                lastDaysCount = value;
                RaisePropertyChanged("LastDaysCount");
            }
        }

        public string DateStarts
        {
            get { return dateStarts; }
            set
            {
                dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }

        public string DateEnds
        {
            get { return dateEnds; }
            set
            {
                dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }

        #endregion

        public bool IsDialogOpened
        {
            get { return isDialogOpened; }
            set
            {
                bool changed = isDialogOpened != value;
                isDialogOpened = value;
                RaisePropertyChanged("IsDialogOpened");

                // Stops when the value did not change, when the dialog is opening, or when Apply
                // or Cancel is closing it; otherwise, closing counts as applying.
                if (!changed || value || isClosing)
                    return;

                // If the specific dates are invalid, Apply is skipped, and the dialog closes with
                // the edits neither applied nor restored.
                if (ApplyRangeCommand.CanExecute(null))
                    ApplyRangeCommand.Execute(null);
            }
        }

        /// <summary>The date range button's caption: the applied range (ToString), renewed by Apply.</summary>
        public string Caption => ToString();
        #endregion

        #region Commands

        public ICommand ApplyRangeCommand
        {
            get
            {
                // A new RelayCommand on each get. It can run unless specific dates are chosen and
                // either text fails to parse or the start is after the end.
                return new RelayCommand(Apply,
                                        () =>
                                        {
                                            if (IsSpecificDatesSelected)
                                            {
                                                return CorrectDateEntered();
                                            }

                                            return true;
                                        });
            }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(Cancel); }
        }

        #endregion

        /// <summary>
        ///     Sets this view model to the given model so that the new values can be displayed on screen
        /// </summary>
        /// <param name="model"></param>
        public void SetModel(ReportDateRange model)
        {
            // Mutes OnModelChanged for every property set below, so that loading a model does not
            // tick choices; it is cleared at the end.
            modelChanged = true;

            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;
            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;

            // Counts of zero or less fall back to defaults, e.g. a stored LastDaysCount of 0 shows
            // 3 and a LastHoursCount of 0 shows 12.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;

            DateEnds = model.DateEnds.ToString(DateFormat);
            // An unset start (default DateTime) shows one month before the end. AddMonths clamps
            // the day, so an end on the 31st after a 30-day month gives the 30th.
            DateStarts = model.DateStarts.Equals(new DateTime()) ? model.DateEnds.AddMonths(-1).ToString(DateFormat) : model.DateStarts.ToString(DateFormat);

            // The highlighted span comes from the model itself, not from the date texts just set.
            SetSelectedDates(model);

            modelChanged = false;
        }

        /// <summary>
        ///     Converts the current view model state into a reportDateRange model
        /// </summary>
        /// <returns></returns>
        public ReportDateRange GetModel()
        {
            // Only for specific dates are the texts parsed, with ParseExact, which throws on
            // malformed text, so callers check first. For the other choices the start is default
            // and the end is the current time.
            ReportDateRange model = new ReportDateRange {
                    AllTime = AllTime,
                    Today = Today,
                    Yesterday = Yesterday,
                    ThisWeek = ThisWeek,
                    LastWeek = LastWeek,
                    ThisMonth = ThisMonth,
                    LastMonth = LastMonth,
                    ThisYear = ThisYear,
                    LastYear = LastYear,
                    IsLastHoursSelected = IsLastHoursSelected,
                    IsLastDaysSelected = IsLastDaysSelected,
                    IsSpecificDatesSelected = IsSpecificDatesSelected,
                    LastHoursCount = LastHoursCount,
                    LastDaysCount = LastDaysCount,
                    DateStarts = IsSpecificDatesSelected ? DateTime.ParseExact(DateStarts.Trim(), DateFormat, null) : default(DateTime),
                    DateEnds = IsSpecificDatesSelected ? DateTime.ParseExact(DateEnds.Trim(), DateFormat, null) : DateTime.Now
                };
            
            return model;
        }

        #region private methods
        
        /// <summary>
        /// Makes sure all preferences are applied to last changed date
        /// </summary>
        public void OnSelectedDateChanged()
        {
            // Passes the current edits through GetModel, so that the highlighted span follows
            // whichever choice is now ticked.
            SetSelectedDates(GetModel());
        }

        /// <summary>
        /// True unless specific dates are selected and AreEnteredDatesCorrect fails.
        /// </summary>
        private bool CorrectDateEntered()
        {
            if (IsSpecificDatesSelected)
                return AreEnteredDatesCorrect();

            return true;
        }

        private bool AreEnteredDatesCorrect()
        {
            DateTime tempStart;
            DateTime tempEnd;

            // Parses with the current culture (null provider) and does not trim; the text must
            // match DateFormat exactly.
            if (!DateTime.TryParseExact(DateStarts, DateFormat, null, DateTimeStyles.None, out tempStart))
                return false;

            if (!DateTime.TryParseExact(DateEnds, DateFormat, null, DateTimeStyles.None, out tempEnd))
                return false;

            // A start equal to the end counts as correct, so a single-day range passes.
            return tempStart <= tempEnd;
        }

        /// <summary>
        ///     Sets the see-through dates to match the real report dates
        ///     These dates are use to highglight them in the date picker so that the user knows they are within the date range
        /// </summary>
        /// <param name="model"></param>
        private void SetSelectedDates(ReportDateRange model)
        {
            // All time (no range) spans the dates of the stored hands.
            var dates = model.GetDateRange() ?? new DateTimeRange(DatabaseService.MinDatePlayed, DatabaseService.MaxDatePlayed);
            // These two values drive ToString and so the Caption.
            SelectedDateStart = dates.StartDate;
            SelectedDateEnd = dates.EndDate;
        }

        /// <summary>
        ///     Closes the dialog and restore everything back to last applied state
        /// </summary>
        private void Cancel()
        {
            // With isClosing set, closing the dialog here discards the edits instead of applying
            // them. SetModel then restores the last applied range with the handler muted.
            isClosing = true;
            IsDialogOpened = false;
            SetModel(LastAppliedDateRange);
            isClosing = false;
        }

        /// <summary>
        ///     Closes the dialog and makes edits active
        /// </summary>
        private void Apply()
        {
            // Set first, so that the IsDialogOpened = false below does not re-enter Apply through
            // the setter.
            isClosing = true;

            var model = GetModel();
            // Only a range that differs by Equals replaces LastAppliedDateRange and notifies
            // subscribers; the caption is refreshed either way.
            if (!LastAppliedDateRange.Equals(model))
            {
                LastAppliedDateRange = model;

                if (DateRangeChanged != null)
                    DateRangeChanged(model);
            }

            // The date range button reads the applied range again.
            RaisePropertyChanged("Caption");
            IsDialogOpened = false;
            isClosing = false;
        }

        public override string ToString()
        {
            // Spans under 24 hours include the times, e.g. 06:00 to 18:00 is 12 hours, so both
            // times are shown; spans of 24 hours or more show dates only.
            if ((SelectedDateEnd - SelectedDateStart).TotalHours < 24)
                return string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy H:mm"), SelectedDateEnd.ToString("dd.MM.yyyy H:mm"));

            return string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy"), SelectedDateEnd.ToString("dd.MM.yyyy"));
        }

        /// <summary>
        /// Editing a count or a date text ticks the matching choice. That assignment raises its own
        /// notification and enters this handler again, and that nested call performs the recompute.
        /// </summary>
        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (modelChanged)
                return;

            if (e.PropertyName == "LastDaysCount")
                IsLastDaysSelected = true;

            if (e.PropertyName == "LastHoursCount")
                IsLastHoursSelected = true;

            if (e.PropertyName == "DateStarts")
                IsSpecificDatesSelected = true;

            if (e.PropertyName == "DateEnds")
                IsSpecificDatesSelected = true;

            // SelectedDateStart/End are set by SetSelectedDates, so returning on them prevents
            // endless recursion; opening or closing the dialog is not an edit.
            if (e.PropertyName == "SelectedDateStart" || e.PropertyName == "SelectedDateEnd" || e.PropertyName == "IsDialogOpened")
                return;

            // With specific dates, the span is recomputed only once both texts parse and the start
            // is not after the end, because GetModel would throw on bad text.
            if (!IsSpecificDatesSelected || AreEnteredDatesCorrect())
                OnSelectedDateChanged();
        }
        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Validation for each of the two date texts. It checks format only, after trimming, and
        /// not the order of start and end; null means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                DateTime temp;
                if (columnName == "DateStarts")
                {
                    if (!DateTime.TryParseExact(DateStarts.Trim(), DateFormat, null, DateTimeStyles.None, out temp))
                    {
                        return "Incorrect format";
                    }
                }

                if (columnName == "DateEnds")
                {
                    if (!DateTime.TryParseExact(DateEnds.Trim(), DateFormat, null, DateTimeStyles.None, out temp))
                    {
                        return "Incorrect format";
                    }
                }

                return null;
            }
        }

        public string Error { get; set; }

        #endregion
    }
}
