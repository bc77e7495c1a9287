/*
 * Splits a caret-separated string of name=value entries into an array of pairs, built once by the
 * constructor through the static disassemble. The indexer and the named properties then read or
 * change that array. The named properties search it linearly by name, so when a name is repeated
 * the first entry wins. ToString joins the pairs back with '^'.
 */
using System;

namespace GConvert
{
    public class CFoxVar  //Class to read FOX_VAR fields in userdata.  ex. ftype="Rectangle" fname="r_frame" xc=155.1329 yc=519.2194 w=38.86545 h=8.663946 rotation=0.0
    {
        public struct NameValuePair
        {
            public string Name;
            public string Value;
        };
        protected int m_FOX_VAR;
        protected string m_attr;
        /// <summary>
        /// Holds the pairs in input order, with blank segments dropped.
        /// </summary>
        protected NameValuePair[] m_anvp; //array of nvp's

        public NameValuePair this[int nIndex]
        {
            get
            {
                return m_anvp[nIndex];
            }
            set
            {
                m_anvp[nIndex] = value;
            }
        }
        public int Length
        {
            get
            {
                return m_anvp.Length;
            }
        }
        public virtual int FOX_VAR
        {
            get
            {
                // If the value is not an integer, Convert.ToInt32 throws a FormatException. If the
                // name is absent, the code below throws.
                for (int i = 0; i < m_anvp.Length; i++) if (m_anvp[i].Name == "FOX_VAR") return (Convert.ToInt32(m_anvp[i].Value));
                throw (new ApplicationException("FOX_VAR does not exist in this CFoxVar instance"));
            }
        }
        public virtual string attr
        {
            get
            {
                // Unlike FOX_VAR, a missing entry gives null rather than an exception.
                for (int i = 0; i < m_anvp.Length; i++) if (m_anvp[i].Name == "attr") return (m_anvp[i].Value);
                return (null);
            }
        }
        public virtual string conv
        {
            get
            {
                for (int i = 0; i < m_anvp.Length; i++) if (m_anvp[i].Name == "conv") return (m_anvp[i].Value);
                return (null);
            }
        }
        public string[] entries
        {
            get
            {
                // For example, "entries=a,b,c" gives {"a","b","c"}.
                for (int i = 0; i < m_anvp.Length; i++)
                    if (m_anvp[i].Name == "entries") return (m_anvp[i].Value.Split(','));
                return (null);
            }
            set
            {
                // Only an existing entry is replaced; with no "entries" pair nothing changes, and
                // an empty array throws at value[0].
                for (int i = 0; i < m_anvp.Length; i++)
                    if (m_anvp[i].Name == "entries")
                    {
                        string sTemp;
                        sTemp = value[0];
                        for (int j = 1; j < value.Length; j++) sTemp += "," + value[j];
                        m_anvp[i].Value = sTemp;
                        break;
                    }
            }
        }

        public CFoxVar(string foxvardata)
        {
            m_anvp = disassemble(foxvardata);
        }
        public override string ToString()
        {
            string sTemp = "";
            // For example, pairs a=1 and b=2 give "a=1^b=2"; dropped blanks and trimmed leading
            // spaces are not restored.
            for (int i = 0; i < m_anvp.Length; i++)
            {
                if (i > 0) sTemp += "^";
                sTemp += m_anvp[i].Name + "=" + m_anvp[i].Value;
            }
            return (sTemp);
        }
        public static NameValuePair[] disassemble(string userdata) //generalized disassembler for all systems, and for all usages.
        {
            string[] sa;
            int iPairs, i;
            NameValuePair[] anvp;
            int j, iOffset;

            sa = userdata.Split('^');
            iPairs = sa.Length;
            // Blank segments are counted first so the array is sized exactly: "a=1^^b=2^" splits
            // into four, two are blank, so there are two pairs.
            for (i = 0; i < sa.Length; i++) if (sa[i].Trim().Length == 0) iPairs--;
            anvp = new NameValuePair[iPairs];

            j = 0;
            for (i = 0; i < sa.Length; i++)
            {
                if (sa[i].Trim().Length == 0) continue;
                try
                {
                    // Leading spaces are dropped, so " attr=X" gives the name "attr". With no '=',
                    // IndexOf gives -1 and Substring throws, which is rethrown below.
                    sa[i] = sa[i].TrimStart();
                    iOffset = sa[i].IndexOf('=');
                    anvp[j].Name = sa[i].Substring(0, iOffset);
                    // The value keeps everything after the first '=', so "x=a=b" gives name "x"
                    // and value "a=b"; trailing spaces stay.
                    anvp[j].Value = sa[i].Substring(iOffset + 1);
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error in \"static:CFoxVar.disassemble\". entry not in <name>=<value> form", e);
                }
                j++;
            }
            return (anvp);
        }
    }
}
