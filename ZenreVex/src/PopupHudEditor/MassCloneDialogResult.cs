using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What the mass clone dialog asked for: the filters cloned by parameters (the new values of
    /// their action parameters) and whether the clones' display conditions take those values too.
    /// </summary>
    public class MassCloneDialogResult
    {
        public bool CloneByParameters;

        public bool ApplyDisplayConditions;

        /// <summary>Suffix added to the names of cloned filters.</summary>
        public string NameSuffix;

        /// <summary>The display options merged into each clone's options when ApplyDisplayConditions is set.</summary>
        public ZenreVex.Model.DisplayOptions DisplayOptions;

        /// <summary>The action parameters' new values in the cloned filters.</summary>
        public Dictionary<ZenreVex.Model.ActionParameters, double> Parameters = new Dictionary<ZenreVex.Model.ActionParameters, double>();

        /// <summary>Ids of the filters the dialog was shown for.</summary>
        public List<int> FilterIds = new List<int>();
    }
}
