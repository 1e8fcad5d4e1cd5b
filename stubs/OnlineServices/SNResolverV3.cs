// Stand-in for the licence serial-number resolver. It refuses every serial: the program stays a
// trial. The registry root and the possible serial ids it is given are not needed to refuse, so it keeps none.
public class SNResolverV3
{
    public static SNResolverV3 Instance { get; } = new SNResolverV3();

    public bool IsTrialVersion { get { return true; } }
    public bool IsSupportTrial { get { return true; } }

    public void SetRegistryRoot(string root) { }
    public void AddPossibleSerialID(string serialId, string name) { }
    public bool SetSn(string serial) { return false; }
    public string GetValidSn() { return string.Empty; }
    public string GetFullSerialId() { return string.Empty; }
}
