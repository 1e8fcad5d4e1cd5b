// Stand-in for the licence serial-number resolver. It refuses every serial: the program stays a
// trial. It keeps the registry root and the possible serial ids it is given.
using System.Collections.Generic;

public class SNResolverV3
{
    public static SNResolverV3 Instance { get; } = new SNResolverV3();

    readonly Dictionary<string, string> _serialIds = new Dictionary<string, string>();
    string _registryRoot;

    public bool IsTrialVersion { get { return true; } }
    public bool IsSupportTrial { get { return true; } }

    public void SetRegistryRoot(string root) { _registryRoot = root; }
    public void AddPossibleSerialID(string serialId, string name) { _serialIds[serialId] = name; }
    public bool SetSn(string serial) { return false; }
    public string GetValidSn() { return string.Empty; }
    public string GetFullSerialId() { return string.Empty; }
}
