/*
 * Supplies a fixed version label, computed on the first read of BundleVersion and then kept in a
 * static field.
 */
using UnityEngine;

public class WindowsBundleVersionBindings
{
    private static string m_bundleVersion = null;
    public static string BundleVersion
    {
        get
        {
            if (m_bundleVersion == null)
                GetVersionInfo();

            return m_bundleVersion;
        }
    }

    private static void GetVersionInfo()
    {
        m_bundleVersion = @"v1.1.3";
    }
}
