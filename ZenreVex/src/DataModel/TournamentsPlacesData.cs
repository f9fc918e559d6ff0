/*
 * Counts tournament finishing places in a fixed histogram and reports each place's share of all
 * finishes. AddPlace bumps one bucket and the total together, so the buckets always sum to
 * TotalPlaces. Each percent property reads a bucket through GetPlaceCount, divides it by that
 * total, scales it to percent and applies Rounded(1), returning 0 while nothing has been added.
 * AddPlace returns the same instance, so calls can be chained.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Finishing-place histogram; PlaceCounts needs at least 12 slots, index 0 unused by the
    /// percent properties and 11 holding every place of 11 or more.
    /// </summary>
    public class TournamentsPlacesData
    {
        /// <summary>
        /// Public and replaceable, so an array shorter than 12 makes AddPlace or GetPlaceCount
        /// throw IndexOutOfRangeException for the high buckets.
        /// </summary>
        public int[] PlaceCounts = new int[12];
        /// <summary>
        /// Only AddPlace keeps this equal to the bucket sum; setting it directly skews every
        /// percent property.
        /// </summary>
        public int TotalPlaces;

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsPlacesData AddPlace(int place)
        {
            // A negative place would index before the array. Zero is accepted: it goes into slot 0
            // and raises TotalPlaces, so every share drops even though no property reads slot 0.
            if (place < 0)
                throw new ArgumentException(string.Format("place can't be {0}", place));

            // Places above 10 all go into slot 11, so place 15 and place 11 count together.
            PlaceCounts[place < 11 ? place : 11]++;
            TotalPlaces++;
            return this;
        }

        /// <summary>
        /// Has no negative check, so place -1 throws IndexOutOfRangeException here instead of the
        /// ArgumentException from AddPlace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPlaceCount(int place)
        {
            // Uses the same bucketing as AddPlace, so asking for place 20 returns the 11-or-higher
            // count.
            return PlaceCounts[place < 11 ? place : 11];
        }

        public double Places1st
        {
            // The cast to double comes before dividing, so 1 first place out of 3 gives 33.33
            // before rounding rather than the 0 of integer division.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(1) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places2st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(2) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places3st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(3) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places4st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(4) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places5st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(5) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places6st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(6) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places7st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(7) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places8st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(8) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places9st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(9) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        public double Places10st
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(10) / TotalPlaces * 100).Rounded(1) : 0; }
        }

        /// <summary>
        /// Share of finishes in 11th place or worse, taken from the shared overflow slot.
        /// </summary>
        public double Places11Higher
        {
            // The eleven shares add up to about 100 only when no place 0 was added, since slot 0
            // has no property.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalPlaces != 0 ? ((double)GetPlaceCount(11) / TotalPlaces * 100).Rounded(1) : 0; }
        }
        #endregion
    }
}
