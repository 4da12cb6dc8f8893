/// <summary>
/// Exposes a protected static GetVersionInfo method whose body does nothing.
/// </summary>
public class BundleVersionBindings
{
  protected static void GetVersionInfo()
  {
  }
}
