using System.Security.Permissions;
class PermissionChecker
    {
    // verify the grant state
    public static bool HasUnrestrictedPermission()
        {
        bool a = true;
        SecurityPermission h = new SecurityPermission(PermissionState.Unrestricted);
        try
            {
            // Demand checks every caller on the stack, so a single caller without full trust makes
            // this return false.
            h.Demand();
            }
        catch (System.Security.SecurityException)
            {
            // we have not been granted all permissions!
            a = false;
            }

        return a;
        }
    }
