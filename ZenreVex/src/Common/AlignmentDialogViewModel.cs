/*
 * Keeps a dialog's nine-cell alignment grid in step with a pair of WPF VerticalAlignment and
 * HorizontalAlignment values. Picking a cell goes through a flag setter, and the class handles
 * that PropertyChanged notice itself to recompute both selected values. Setting a selected value
 * goes the other way: the grid is cleared and the one matching flag is set. Both paths raise
 * PreviewAlignmentChanged before the change and AlignmentChanged after it. Stretch on either axis
 * matches no cell and leaves the grid cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    public class AlignmentDialogViewModel : global::Common.ObservableObject
    {
        /// <summary>
        /// Backing delegate for AlignmentChanged; it is raised directly with ?.Invoke, so it is
        /// null while nobody subscribes.
        /// </summary>
        private EventHandler _AlignmentChanged;
        public AlignmentDialogViewModel()
        {
            // This subscription lets flag changes made by a bound view flow back into the selected
            // values. The second constructor chains here first, so the handler is in place before
            // SetAlignment runs.
            PropertyChanged += AlignmentDialogViewModel_PropertyChanged;
        }

        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal) : this()
        {
            SetAlignment(vertical, horizontal);
        }

        /// <summary>
        /// The accessors swap the delegate with Interlocked.CompareExchange and retry if another
        /// thread replaced it between the read and the swap, so concurrent subscriptions are not
        /// lost.
        /// </summary>
        public event EventHandler AlignmentChanged
        {
            add
            {
                EventHandler eventHandler = _AlignmentChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _AlignmentChanged, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = _AlignmentChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _AlignmentChanged, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        private EventHandler _PreviewAlignmentChanged;
        /// <summary>
        /// Same lock-free add and remove loop as AlignmentChanged, on its own delegate.
        /// </summary>
        public event EventHandler PreviewAlignmentChanged
        {
            add
            {
                EventHandler eventHandler = _PreviewAlignmentChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _PreviewAlignmentChanged, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = _PreviewAlignmentChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _PreviewAlignmentChanged, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Reacts only to names containing "Is" (the nine cell flags), and only while one cell is
        /// set, so an all-clear state never turns into Stretch, nor a newly set cell mixes with
        /// the old one still set (a radio button group unchecks the old one after it).
        /// </summary>
        private void AlignmentDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Contains is ordinal and case sensitive, and the handler's own
            // SelectedVerticalAlignment and SelectedHorizontalAlignment notices hold no "Is", so
            // they do not re-enter it.
            if (e.PropertyName.Contains("Is") && OneIsTrue())
            {
                // The sender is null here, while the setters pass this, so subscribers that read
                // the sender see both.
                _PreviewAlignmentChanged?.Invoke(null, EventArgs.Empty);

                // Assigns the fields, as each setter raises preview and changed events of its own
                // and combines its axis with the other's old value in the flags.
                _SelectedVerticalAlignment = GetVerticalAlignment();
                _SelectedHorizontalAlignment = GetHorizontalAlignment();
                RaisePropertyChanged("SelectedVerticalAlignment");
                RaisePropertyChanged("SelectedHorizontalAlignment");

                // Fires only after both fields and their notices are updated, so handlers read the
                // new pair.
                _AlignmentChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Example: (Top, Left) sets IsTopLeft, and its notice makes the handler store Top and
        /// Left. Each setter that follows then runs UpdateFlags again with that pair, so one call
        /// raises the preview and changed events five times each. With Stretch on either axis no
        /// flag is set and both getters return Stretch, so (Stretch, Left) ends as (Stretch,
        /// Stretch).
        /// </summary>
        public void SetAlignment(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            UpdateFlags(vertical, horizontal);
            SelectedVerticalAlignment = GetVerticalAlignment();
            SelectedHorizontalAlignment = GetHorizontalAlignment();
        }

        public void UpdateFlags(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // SetAll clears the backing fields without notices, so only the one cell set
            // afterwards raises PropertyChanged and reaches the handler. A pair with Stretch on
            // either axis matches no branch and leaves all nine flags false with no notice at all.
            SetAll(false);
            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Left)
                IsTopLeft = true;
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Center)
                IsTopCenter = true;
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Right)
                IsTopRight = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Left)
                IsCenterLeft = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Center)
                IsCenterCenter = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Right)
                IsCenterRight = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Left)
                IsBottomLeft = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Center)
                IsBottomCenter = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Right)
                IsBottomRight = true;
        }

        public HorizontalAlignment GetHorizontalAlignment()
        {
            // Reads the grid column by column, so if several flags are set the first matching
            // column wins: IsTopLeft together with IsBottomRight gives Left. An empty grid gives
            // Stretch.
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
                return HorizontalAlignment.Left;
            else if (IsTopCenter || IsCenterCenter || IsBottomCenter)
                return HorizontalAlignment.Center;
            else if (IsTopRight || IsCenterRight || IsBottomRight)
                return HorizontalAlignment.Right;
            else
                return HorizontalAlignment.Stretch;
        }

        public VerticalAlignment GetVerticalAlignment()
        {
            // Same scan by row with Top first; an empty grid gives Stretch.
            if (IsTopLeft || IsTopCenter || IsTopRight)
                return VerticalAlignment.Top;
            else if (IsCenterLeft || IsCenterCenter || IsCenterRight)
                return VerticalAlignment.Center;
            else if (IsBottomLeft || IsBottomCenter || IsBottomRight)
                return VerticalAlignment.Bottom;
            else
                return VerticalAlignment.Stretch;
        }  

        /// <summary>
        /// Can differ from the grid: setting Stretch through the setter clears all flags while the
        /// other axis keeps its old value.
        /// </summary>
        private VerticalAlignment _SelectedVerticalAlignment;
        public VerticalAlignment SelectedVerticalAlignment
        {
            get { return _SelectedVerticalAlignment; }
            set
            {
                // Steps run in this order: preview before the field changes, then UpdateFlags with
                // the other axis's current value. That flag notice can run the handler and nest
                // its own preview and changed pair inside this one, and AlignmentChanged and the
                // property notice come last.
                _PreviewAlignmentChanged?.Invoke(this, EventArgs.Empty);
                _SelectedVerticalAlignment = value;
                UpdateFlags(value, SelectedHorizontalAlignment);
                _AlignmentChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged("SelectedVerticalAlignment");
            }
        }

        private HorizontalAlignment _SelectedHorizontalAlignment;
        public HorizontalAlignment SelectedHorizontalAlignment
        {
            get { return _SelectedHorizontalAlignment; }
            set
            {
                // Mirrors the vertical setter, pairing the new horizontal value with the current
                // vertical one.
                _PreviewAlignmentChanged?.Invoke(this, EventArgs.Empty);
                _SelectedHorizontalAlignment = value;
                UpdateFlags(SelectedVerticalAlignment, value);
                _AlignmentChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged("SelectedHorizontalAlignment");
            }
        }

        /// <summary>
        /// Each flag setter raises PropertyChanged even when the value is unchanged, and every such
        /// notice reaches the handler. A view clearing a flag triggers it too, and OneIsTrue then
        /// decides whether anything is recomputed.
        /// </summary>
        private bool _IsTopLeft;
        public bool IsTopLeft
        {
            get { return _IsTopLeft; }
            set { _IsTopLeft = value; RaisePropertyChanged("IsTopLeft"); }
        }

        private bool _IsTopCenter;
        public bool IsTopCenter
        {
            get { return _IsTopCenter; }
            set { _IsTopCenter = value; RaisePropertyChanged("IsTopCenter"); }
        }

        private bool _IsTopRight;
        public bool IsTopRight
        {
            get { return _IsTopRight; }
            set { _IsTopRight = value; RaisePropertyChanged("IsTopRight"); }
        }

        private bool _IsCenterLeft;
        public bool IsCenterLeft
        {
            get { return _IsCenterLeft; }
            set { _IsCenterLeft = value; RaisePropertyChanged("IsCenterLeft"); }
        }

        private bool _IsCenterCenter;
        public bool IsCenterCenter
        {
            get { return _IsCenterCenter; }
            set { _IsCenterCenter = value; RaisePropertyChanged("IsCenterCenter"); }
        }

        private bool _IsCenterRight;
        public bool IsCenterRight
        {
            get { return _IsCenterRight; }
            set { _IsCenterRight = value; RaisePropertyChanged("IsCenterRight"); }
        }

        private bool _IsBottomLeft;
        public bool IsBottomLeft
        {
            get { return _IsBottomLeft; }
            set { _IsBottomLeft = value; RaisePropertyChanged("IsBottomLeft"); }
        }

        private bool _IsBottomCenter;
        public bool IsBottomCenter
        {
            get { return _IsBottomCenter; }
            set { _IsBottomCenter = value; RaisePropertyChanged("IsBottomCenter"); }
        }

        private bool _IsBottomRight;
        public bool IsBottomRight
        {
            get { return _IsBottomRight; }
            set { _IsBottomRight = value; RaisePropertyChanged("IsBottomRight"); }
        }

        private void SetAll(bool value)
        {
            // Writes the fields rather than the properties, so clearing raises no PropertyChanged
            // and never runs the handler midway through an update. In this class it is only called
            // with false.
            _IsTopLeft = value;
            _IsTopCenter = value;
            _IsTopRight = value;
            _IsCenterLeft = value;
            _IsCenterCenter = value;
            _IsCenterRight = value;
            _IsBottomLeft = value;
            _IsBottomCenter = value;
            _IsBottomRight = value;
        }

        /// <summary>
        /// False when the grid is cleared, for example after a Stretch alignment, and when two cells are set.
        /// </summary>
        private bool OneIsTrue()
        {
            return new[] { IsTopLeft, IsTopCenter, IsTopRight, IsCenterLeft, IsCenterCenter, IsCenterRight, IsBottomLeft, IsBottomCenter, IsBottomRight }.Count(x => x) == 1;
        }
    }
}
