// Plain stand-in for ConvertFrom2_0Lib, the library that converts a version 2.0 installation's
// configuration at start. The 2.0 format appears nowhere in the project's files, so there is
// nothing to convert: Convert reports that no 2.0 configuration was converted.
namespace ConvertFrom2_0Lib
{
    public class MainConverter
    {
        public bool Convert()
        {
            return false;
        }
    }
}
