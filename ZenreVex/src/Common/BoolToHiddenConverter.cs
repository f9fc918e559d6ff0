/*
 * Maps a boolean binding value to Visible for true and Hidden for false, so a hidden element still
 * keeps its layout space.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using MaterialGglDesign;

namespace ZenreVex.Common
{
    public class BoolToHiddenConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool makes the cast throw.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
