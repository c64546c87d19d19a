/*
 * Holds a snapshot of a backup destination's status and space figures, set once by the constructor
 * and exposed through read-only properties. ToString builds a one-line summary with labels from
 * the FormStrings resources.
 */
using System;
using System.Text;
using System.Resources;
using System.Reflection;

namespace DrariFen.EvriMex
{
  /// <summary>
  /// Callers that link to this class or derive from it must have full trust.
  /// </summary>
  [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
  [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
  [CLSCompliant(false)]
  public class SpaceInfo
  {
    private ProviderDestinationStatus mProviderDestinationStatus;
    private bool mCanQuerySpace;
    private ulong mFreeSpace;
    private ulong mUsedSpace;
    private int mBackedUpFileCount;

    public ProviderDestinationStatus ProviderDestinationStatus
    {
      get { return this.mProviderDestinationStatus;}
    }

    public bool CanQuerySpace
    {
      get { return this.mCanQuerySpace; }
    }

    public ulong FreeSpace
    {
      get { return this.mFreeSpace; }
    }

    public ulong UsedSpace
    {
      get { return this.mUsedSpace; }
    }

    public int BackedUpFileCount
    {
      get { return this.mBackedUpFileCount; }
    }

    /// <summary>
    /// Labels are looked up on each ToString call. A key missing from the resources gives null,
    /// which StringBuilder appends as nothing.
    /// </summary>
    private ResourceManager resourcesFormStrings = new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly());

    public SpaceInfo(ProviderDestinationStatus destinationStatus, bool canQuerySpace, ulong freeSpace, ulong usedSpace, int backedUpFileCount)
    {
      this.mProviderDestinationStatus = destinationStatus;
      this.mCanQuerySpace = canQuerySpace;
      this.mFreeSpace = freeSpace;
      this.mUsedSpace = usedSpace;
      this.mBackedUpFileCount = backedUpFileCount;
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(this.mProviderDestinationStatus);
      // Only this space is inserted by code. The other labels and values are joined directly, so
      // any spacing has to be in the resource text.
      sb.Append(" "); 
      sb.Append(this.mCanQuerySpace ? resourcesFormStrings.GetString("Queryable.Text") : resourcesFormStrings.GetString("Non-Queryable.Text"));
      sb.Append(resourcesFormStrings.GetString("FreeSpace.Text")); 
      sb.Append(this.mFreeSpace);
      sb.Append(resourcesFormStrings.GetString("UsedSpace.Text")); 
      sb.Append(this.mUsedSpace);
      sb.Append(resourcesFormStrings.GetString("Count.Text")); 
      sb.Append(this.mBackedUpFileCount);

      return sb.ToString();
    }
  }
}
