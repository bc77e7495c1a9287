using System;
using System.Collections;
using System.Windows.Forms;

namespace GConvert
{
    public class CUserdata
    {
        public string EndFoxVar;
        public CFoxVar[] FoxVars = null;
        public bool BaseUserData = false;

        public CUserdata(string scUserdata)
        {
            int iLocation;

            iLocation = scUserdata.IndexOf("END_FOXV");
            // Text without "END_FOXV" is accepted only if its first pair is "ftype". It then
            // becomes a single CFoxVar with an empty end part.
            if (iLocation < 0)      //if there is no "END_FOXV", it means there is no foxvar, but its still valid when its just <name>=<value> pairs.
            {
                CFoxVar.NameValuePair[] anvp;
                anvp = CFoxVar.disassemble(scUserdata);
                if (anvp[0].Name == "ftype")
                {
                    FoxVars = new CFoxVar[1];
                    FoxVars[0] = new CFoxVar(scUserdata);
                    BaseUserData = true;
                    EndFoxVar = "";
                }
                else {
                  throw(new ApplicationException("Syntax error in UserData. Unrecognised form"));
                }
                return;
            }
            ArrayList alTemp = new ArrayList();
            // Everything from "END_FOXV" onward is kept verbatim and appended again by ToString.
            EndFoxVar = scUserdata.Substring(iLocation);
            string sTemp = scUserdata.Substring(0, iLocation);
            if (sTemp.Length > 0)
            {
                do
                {
                    // Searching from index 5 skips the "FOX_VAR" that opens the current group, so
                    // each cut falls at the start of the next group. Shorter text is one group.
                    iLocation = sTemp.IndexOf("FOX_VAR", Math.Min(5, sTemp.Length));
                    if (iLocation > 0)
                    {
                        alTemp.Add(sTemp.Substring(0, iLocation));
                        sTemp = sTemp.Substring(iLocation);
                    }
                } while (iLocation > 0);
                if (sTemp.Length > 0) alTemp.Add(sTemp);
            }
            FoxVars = new CFoxVar[alTemp.Count];
            for (int i = 0; i < alTemp.Count; i++) FoxVars[i] = new CFoxVar((string)alTemp[i]);
        }
        public override string ToString()
        {
            string sTemp = "";
            // Each group is followed by '^' before the end part. Trailing '^' within a group are
            // dropped by disassemble and restored here.
            for (int i = 0; i < FoxVars.Length; i++) sTemp += FoxVars[i].ToString() + "^";
            sTemp += EndFoxVar;
            return (sTemp);
        }
    }
}
