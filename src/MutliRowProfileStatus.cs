using System.Collections.Generic;

/// <summary>
/// A profile status with a title over several rows, one per StatusDic entry.
/// </summary>
public class MutliRowProfileStatus : BaseProfileStatus
{
    public Dictionary<string, SimpleProfileStatus> StatusDic = new Dictionary<string, SimpleProfileStatus>();
}
