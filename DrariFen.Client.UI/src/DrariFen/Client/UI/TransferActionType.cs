/*
 * Names the two directions a transfer can take: download or upload.
 */
namespace DrariFen.Client.UI
{
	public enum TransferActionType
	{
		Download,
		Upload
	};
}
