using System;
using System.Collections;
using System.Reflection;

namespace ConveyorClient_FirewallApp
{
    /// <summary>
    /// Looks at Windows Firewall through its COM policy object (HNetCfg.FwPolicy2).
    /// </summary>
    public static class Firewall
    {
        /// <summary>
        /// Values of the firewall API's rule direction and action enumerations: inbound, block,
        /// allow.
        /// </summary>
        private const int DirectionIn = 1;
        private const int ActionBlock = 0;
        private const int ActionAllow = 1;

        /// <summary>
        /// True when a firewall profile in use blocks incoming connections by default and no enabled rule named
        /// Conveyor allows them; false where there is no Windows Firewall.
        /// </summary>
        public static bool IsFirewallIssues()
        {
            var policyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
            if (policyType == null)
            {
                return false;
            }
            try
            {
                // Late bound through InvokeMember, so no interop assembly is referenced.
                var policy = System.Activator.CreateInstance(policyType);
                var currentProfiles = (int)Get(policy, "CurrentProfileTypes");
                var blocking = false;
                // Domain, private and public profile bits; several may be active at once, and any
                // one blocking counts.
                foreach (var profile in new[] { 1, 2, 4 })
                {
                    if ((currentProfiles & profile) != 0 && (bool)Get(policy, "FirewallEnabled", profile)
                        && (int)Get(policy, "DefaultInboundAction", profile) == ActionBlock)
                    {
                        blocking = true;
                    }
                }
                if (!blocking)
                {
                    return false;
                }
                foreach (var rule in (IEnumerable)Get(policy, "Rules"))
                {
                    var name = Get(rule, "Name") as string;
                    // Any enabled inbound allow rule whose name starts with Conveyor, in any case,
                    // clears the result; its ports and profiles are not checked.
                    if (name != null && name.StartsWith("Conveyor", StringComparison.OrdinalIgnoreCase) && (bool)Get(rule, "Enabled")
                        && (int)Get(rule, "Direction") == DirectionIn && (int)Get(rule, "Action") == ActionAllow)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any COM failure is reported as no firewall issue.
                return false;
            }
        }

        private static object Get(object comObject, string property, params object[] arguments)
        {
            return comObject.GetType().InvokeMember(property, BindingFlags.GetProperty, null, comObject, arguments);
        }
    }
}
