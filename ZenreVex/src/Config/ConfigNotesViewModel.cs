/*
 * Edits how notes are displayed: font sizes and colours for the note text, the date, the
 * background, the separator and the stat-note marker. SetModel copies a ConfigNotes into the bound
 * properties and wraps each colour in its own ColorPickerViewModel. GetModel writes the sizes and
 * each picker's SelectedColor back into the model it is given. Every setter except
 * AvailableFontSizes raises PropertyChanged, which the lazily built Preview relies on through its
 * bindings, so the sample note redraws as settings change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits note display styling: font sizes and colours for note text, date, background,
    /// separator and stat-note marker.
    /// </summary>
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        /// <summary>
        /// Backing field for AvailableFontSizes; nothing in this class fills it, so it stays null
        /// until a caller assigns the property.
        /// </summary>
        private List<double> availableFontSizes;
        /// <summary>
        /// Backing fields for the bound properties below; each one is changed only through its
        /// property setter, so every change raises the matching notification.
        /// </summary>
        private double notesFontSize;
        private ColorPickerViewModel notesForeground;
        private double dateFontSize;
        private ColorPickerViewModel dateForeground;
        private ColorPickerViewModel background;
        private ColorPickerViewModel separatorBrush;
        private ColorPickerViewModel statNoteMarkerBrush;
        /// <summary>
        /// Stays null until Preview is first read; a null here tells the getter to build a new
        /// sample.
        /// </summary>
        private FrameworkElement preview;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigNotes model)
        {
            // Each colour gets its own new ColorPickerViewModel, so edits stay in the picker until
            // GetModel copies SelectedColor back.
            NotesFontSize = model.NotesFontSize;
            // Assigning a new picker raises NotesForeground, so the preview's binding on
            // NotesForeground.SelectedColor re-resolves against the new picker instead of the old
            // one.
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new ColorPickerViewModel(model.DateForeground);
            Background = new ColorPickerViewModel(model.Background);
            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            // The passed model is filled in place and the same instance is returned, so callers
            // can use either reference.
            model.NotesFontSize = NotesFontSize;
            // Only the picker's SelectedColor is saved; a null picker here throws, so SetModel
            // must run before GetModel.
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;

            return model;
        }

        #region Properties

        /// <summary>
        /// Raises no change notification, so the list should be assigned before the view binds to
        /// it.
        /// </summary>
        public List<double> AvailableFontSizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return availableFontSizes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableFontSizes = value; }
        }

        public double NotesFontSize
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return notesFontSize; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                notesFontSize = value;
                // The string must match the property name exactly; a mismatch would leave bindings
                // such as the preview text's FontSize showing the old size.
                RaisePropertyChanged("NotesFontSize");
            }
        }

        public ColorPickerViewModel NotesForeground
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return notesForeground; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                notesForeground = value;
                RaisePropertyChanged("NotesForeground");
            }
        }

        public double DateFontSize
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return dateFontSize; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                dateFontSize = value;
                RaisePropertyChanged("DateFontSize");
            }
        }

        public ColorPickerViewModel DateForeground
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return dateForeground; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                dateForeground = value;
                RaisePropertyChanged("DateForeground");
            }
        }

        public ColorPickerViewModel Background
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return background; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        public ColorPickerViewModel SeparatorBrush
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return separatorBrush; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                separatorBrush = value;
                RaisePropertyChanged("SeparatorBrush");
            }
        }

        public ColorPickerViewModel StatNoteMarkerBrush
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return statNoteMarkerBrush; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                statNoteMarkerBrush = value;
                RaisePropertyChanged("StatNoteMarkerBrush");
            }
        }

        /// <summary>
        /// Not touched by SetModel or GetModel; it is display-only and never saved into
        /// ConfigNotes. Made on the first read: a sample note bound to this page, so it follows
        /// each change.
        /// </summary>
        public FrameworkElement Preview
        {
            // Builds the sample once and reuses it on later reads; if null is assigned through the
            // setter, the next read builds a fresh one.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return preview ?? (preview = CreatePreview()); }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // The notification makes a view bound to Preview read it again; after assigning
                // null, that read goes through the getter and creates a new sample.
                preview = value;
                RaisePropertyChanged("Preview");
            }
        }

        #endregion Properties

        /// <summary>
        /// A note as the settings draw it: the stat note marker, the date, the text and the
        /// separator on the notes' background.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private FrameworkElement CreatePreview()
        {
            // A fixed 5 by 5 square; without the Left alignment, the vertical StackPanel would
            // centre it across the panel's width.
            var marker = new Rectangle { Width = 5, Height = 5, HorizontalAlignment = HorizontalAlignment.Left };
            // Uses today's date in the current culture's short format, so the sample date matches
            // how dates look on this machine.
            var date = new TextBlock { Text = DateTime.Today.ToShortDateString() };
            // Wrapping keeps a long sample line inside the preview's width instead of clipping it.
            var text = new TextBlock { Text = "Calls 3-bets light, folds to c-bets.", TextWrapping = TextWrapping.Wrap };
            // One unit tall with a 3-unit gap above the text; it has no colour of its own until
            // the binding below supplies one.
            var separator = new Border { Height = 1, Margin = new Thickness(0, 3, 0, 0) };
            // These paths are relative and have no source until root's DataContext is set; root is
            // built below and its DataContext is inherited by every child.
            marker.SetBinding(Shape.FillProperty, "StatNoteMarkerBrush.SelectedColor");
            date.SetBinding(TextBlock.FontSizeProperty, "DateFontSize");
            date.SetBinding(TextBlock.ForegroundProperty, "DateForeground.SelectedColor");
            text.SetBinding(TextBlock.FontSizeProperty, "NotesFontSize");
            text.SetBinding(TextBlock.ForegroundProperty, "NotesForeground.SelectedColor");
            separator.SetBinding(Border.BackgroundProperty, "SeparatorBrush.SelectedColor");

            // Setting DataContext to this view model lets every child binding's path resolve
            // against these properties; the 10-unit top margin spaces the sample from content
            // above it.
            var root = new Border { DataContext = this, Padding = new Thickness(5), Margin = new Thickness(0, 10, 0, 0), Child = new StackPanel { Children = { marker, date, text, separator } } };
            // The root border's background comes from the Background picker, so the marker, date,
            // text and separator are all drawn on the notes' background colour.
            root.SetBinding(Border.BackgroundProperty, "Background.SelectedColor");
            return root;
        }
    }
}
