// Plain stand-in for the host program's exoScanManager library: tooth number services.
namespace exoScanManager
{
    public static class ToothServices
    {
        /// <summary>
        /// Gives a number that orders the teeth of an FDI quadrant along the arch, from the midline outwards; the
        /// quadrants of the primary teeth (5 to 8) take the places of the permanent ones (1 to 4).
        /// </summary>
        public static int TOOTH_NUMBER_TO_EXTENDED(int toothNumber) => toothNumber > 50 ? toothNumber - 40 : toothNumber;
    }
}
