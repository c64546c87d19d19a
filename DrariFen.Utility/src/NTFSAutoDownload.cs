/*
 * Auto-download filter choices numbered 0 to 3, where All equals DownloadAll, plus KB, MB and GB
 * size units.
 */
namespace DrariFen.Utility
{
    public enum AutoDownloadFilterOptions { ThumbnailsOnly, FullResolution, FullResolutionMatch, DownloadAll, All = DownloadAll };
	public enum AutoDownloadFilterBySizeOptions { KB, MB, GB };
}
