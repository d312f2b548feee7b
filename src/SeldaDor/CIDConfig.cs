/*
 * Keeps settings as a tree of named nodes, read from and written to a text format of dotted keys
 * with values such as a.b=sim, a.b=12 or a.b="text". The shared Global instance first builds the
 * tree from an embedded default resource, creating a node for every key it meets, and then
 * overlays a user file in which only keys already present may be set. A node's value type is fixed
 * by its first non-null value, so the user file cannot change the type of a default. A static lock
 * guards loading, copying and value setting. Saving writes the leaves back in the same dotted
 * form, grouped by top-level key.
 */
using System;
using System.Collections.Generic;
using System.Text;


using System.Windows.Forms;
using System.IO;
using System.Web.Configuration;
using System.Reflection;

namespace SeldaDor
{
    class CidConfig
    {
        /// <summary>
        /// Built on first read. Defaults are loaded before the user file, so the user file's keys
        /// must match names that came from the defaults.
        /// </summary>
        public static CidConfig Global
        {
            get
            {
                if (s_Global == null)
                {
                    s_Global = new CidConfig();
                    s_Global.LoadDefaults();
                    // If the file is missing, LoadConfig returns false but still records the path,
                    // so a later SaveConfig creates the file there.
                    s_Global.LoadConfig(PathsHelper.GetOrCreateEditableFilePath("gerenciador.conf"));
                }

                return s_Global;
            }
        }

        static CidConfig s_Global = null;

        /// <summary>
        /// Root of the tree. It is null until a load or a copy creates it, and SaveConfigAs returns
        /// false while it is null.
        /// </summary>
        CidConfigNode m_RootNode = null;


        /// <summary>
        /// Path from the last LoadConfig(string) call, recorded even when that file is missing or
        /// cannot be opened.
        /// </summary>
        private string m_Filename = "";
        public string FileName
        {
            get { return m_Filename; }
        }

        public CidConfig()
        {

        }

        /// <summary>
        /// Deep-copies the other instance's tree under the shared lock. The file name is not
        /// copied.
        /// </summary>
        public CidConfig(CidConfig original)
        {
            m_RootNode = new CidConfigRootNode();
            lock (locker)
            {
                Copy(ref original.m_RootNode, ref m_RootNode);
            }
        }

        /// <summary>
        /// Recreates each child of src under dest, depth first, with the same name and value and in
        /// the same order. Assigning the value on the new node fixes its type from the copied
        /// value.
        /// </summary>
        void Copy(ref CidConfigNode src, ref CidConfigNode dest)
        {
            for (int i = 0; i < src.Children.Count; i++)
            {
                CidConfigNode srcChild = src.Children[i];
                CidConfigNode destChild = new CidConfigNode(dest, srcChild.Name);
                destChild.Value = srcChild.Value;
                dest.Children.Add(destChild);
                Copy(ref srcChild, ref destChild);
            }
        }


        #region IO
        /// <summary>
        /// Passes createNew as true, so a fresh root replaces any existing tree and every key in
        /// the resource becomes a node.
        /// </summary>
        private bool LoadDefaults()
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SeldaDor.gerenciador.conf_default");
            return LoadConfig(stream, true);
        }

        /// <summary>
        /// Returns false and leaves the tree untouched if the file is missing or cannot be opened.
        /// Open errors are swallowed.
        /// </summary>
        public bool LoadConfig(string filename)
        {
            m_Filename = filename;
            if (!File.Exists(filename))
                return false;

            FileStream fs = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            }
            catch
            { }

            if (fs == null)
                return false;
            return LoadConfig(fs, false);
        }

        /// <summary>
        /// Static, so every instance shares it.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Reads one line at a time and skips blank lines and lines that start with #. The part
        /// before '=' is walked from the root as dotted names, and the text after '=' becomes the
        /// value of the last node reached. A problem on a line is recorded with its line number and
        /// the rest of that line is dropped, but later lines still load. createNew decides whether
        /// unknown names create nodes or are reported.
        /// </summary>
        private bool LoadConfig(Stream s, bool createNew)
        {
            StringBuilder sb = new StringBuilder();

            lock (locker)
            {
                // A user-file load keeps the existing tree, so its values overlay the defaults.
                if (m_RootNode == null || createNew)
                    m_RootNode = new CidConfigRootNode();

                try
                {
                    StreamReader sr = new StreamReader(s);
                    string toParse;

                    int lineIndex = 0;
                    while (sr.Peek() >= 0)
                    {
                        lineIndex++;

                        toParse = sr.ReadLine();
                        toParse = toParse.Trim(new char[] { ' ', '\t' });

                        if (!(toParse.Length < 1 || toParse.StartsWith("#")))
                        {
                            CidConfigNode parentNode = m_RootNode;

                            int nextStart = 0;
                            // Position of the first '=', used to end the last name segment; it is
                            // -1 when the line has none.
                            int equalPos = toParse.IndexOf('=');

                            // Each pass either reads one name segment and steps into that child,
                            // or, when nextStart sits on '=', parses the value and leaves. A line
                            // without '=' only walks the named nodes (creating them for defaults)
                            // and sets no value.
                            while (nextStart < toParse.Length)
                            {
                                // Once the walk reaches '=', the rest of the line is treated as
                                // the value.
                                if (toParse[nextStart] == '=')
                                {
                                    toParse = toParse.Substring(nextStart + 1);
                                    toParse = toParse.Trim(new char[] { ' ', '\t' });

                                    object value = null;

                                    // Quoted text gives a string without the quotes, sim, nao or
                                    // não in any letter case give a bool, and a whole number gives
                                    // an int. For example a.b = "x y" gives the string x y,
                                    // a.b=Sim gives true, and a.b=1.5 matches none of these and is
                                    // reported.
                                    if (toParse.StartsWith("\""))
                                    {
                                        if (toParse.Length < 2 || !toParse.EndsWith("\""))
                                        {
                                            sb.AppendFormat("Linha {0}: \" era esperado.\r\n", lineIndex);
                                            break;
                                        }

                                        value = toParse.Substring(1, toParse.Length - 2);
                                    }
                                    else if (toParse.ToLower() == "sim")
                                        value = true;
                                    else if (toParse.ToLower() == "nao" || toParse.ToLower() == "não")
                                        value = false;
                                    else if(int.TryParse(toParse, out int v))
                                        value = v;

                                    if (value == null)
                                    {
                                        sb.AppendFormat("Linha {0}: valor esperado depois do '='.\r\n", lineIndex);
                                        break;
                                    }


                                    try
                                    {
                                        // The setter fixes the type of a node that has none yet,
                                        // and throws ArgumentException when the value's type
                                        // differs from the type the node already holds.
                                        parentNode.Value = value;
                                        break;
                                    }
                                    catch (ArgumentException)
                                    {
                                        // Turns the node's fixed type into a readable name for the
                                        // message.
                                        string expectedTypeName = "";
                                        if (parentNode.ValueType.Equals(typeof(bool)))
                                            expectedTypeName = "sim/nao";
                                        else if (parentNode.ValueType.Equals(typeof(int)))
                                            expectedTypeName = "número inteiro";
                                        else if (parentNode.ValueType.Equals(typeof(string)))
                                            expectedTypeName = "texto";
                                        else
                                            expectedTypeName = parentNode.ValueType.ToString();

                                        sb.AppendFormat("Linha {0}: esperado valor do tipo {1} depois do '='.\r\n", lineIndex, expectedTypeName);
                                        break;
                                    }
                                }

                                // The segment ends at the next '.', unless there is no dot or the
                                // dot lies past '=' (as in a=x.y), in which case it ends at '=';
                                // with neither, it ends at the end of the line. Trace for "a.b=1":
                                // the dot at 1 gives "a", then no later dot sets the end to '=' at
                                // 3, giving "b", and the next pass starts on '='.
                                int dotPos = toParse.IndexOf('.', nextStart);
                                if (dotPos < 0)
                                {
                                    if (equalPos >= 0)
                                        dotPos = equalPos;
                                    else
                                        dotPos = toParse.Length;
                                }
                                else
                                    if (equalPos > 0 && dotPos > equalPos)
                                    dotPos = equalPos;

                                // Names match exactly, with letter case significant, and the first
                                // matching child wins.
                                bool foundOne = false;
                                // Spaces around a name, as in "a.b = 1", are not part of it.
                                string childName = toParse.Substring(nextStart, dotPos - nextStart).Trim(new char[] { ' ', '\t' });
                                foreach (CidConfigNode child in parentNode.Children)
                                {
                                    if (child.Name == childName)
                                    {
                                        parentNode = child;
                                        foundOne = true;
                                        break;
                                    }
                                }

                                // For defaults an unknown name becomes a new node. For the user
                                // file it is reported and the line is dropped.
                                if (!foundOne)
                                {
                                    if (createNew)
                                    {
                                        CidConfigNode newNode = new CidConfigNode(parentNode, childName);
                                        parentNode.Children.Add(newNode);
                                        parentNode = newNode;
                                    }
                                    else
                                    {
                                        sb.AppendFormat("Linha {0}: parâmetro não definido.\r\n", lineIndex);
                                        break;
                                    }
                                }

                                // Skips the dot so the next segment starts after it. Two dots in a
                                // row give an empty name, which is looked up or created like any
                                // other.
                                nextStart = dotPos;

                                if (nextStart < toParse.Length)
                                    if (toParse[nextStart] == '.')
                                        nextStart++;
                            }
                        }
                    }
                    sr.Close();
                }
                catch
                {
                    // Only errors gathered before the exception are shown. The exception itself is
                    // not reported; the stream is closed.
                    if (s != null)
                        s.Close();
                    // Shown with an error icon. Nodes set before the exception stay in the tree.
                    if (sb.Length > 0)
                        MessageBox.Show("Erro ao carregar arquivo de configurações \"gerenciador.conf\"\r\n\r\n" +
                                        "Detalhes do erro:\r\n" + sb, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;

                }
            }

            // Line errors do not fail the load: they are shown as a warning and true is returned.
            if (sb.Length > 0)
                MessageBox.Show("Erro ao carregar arquivo de configurações \"gerenciador.conf\"\r\n\r\n" +
                                "Detalhes do erro:\r\n" + sb, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return true;
        }

        /// <summary>
        /// Writes to the path from the last LoadConfig(string) call.
        /// </summary>
        public bool SaveConfig()
        {
            return SaveConfigAs(m_Filename);
        }


        /// <summary>
        /// Creates or overwrites the file and returns false on any exception. It writes a fixed
        /// banner and then the tree.
        /// </summary>
        public bool SaveConfigAs(string filename)
        {
            if (m_RootNode == null)
                return false;

            try
            {
                // The using closes the file also when a write fails.
                using (StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write)))
                {
                    sw.WriteLine("########################################");
                    // {0,-9} left-aligns the version in nine characters, so the right border lines
                    // up for versions of up to nine characters.
                    sw.WriteLine(String.Format("##  BrileDex - Gerenciador {0,-9}##", Program.Version));
                    sw.WriteLine(String.Format("##            {0}              ##", Program.ReleaseDate));
                    sw.WriteLine("##    Todos os direitos reservados    ##");
                    sw.WriteLine("########################################");
                    sw.WriteLine();

                    WriteNode(sw, m_RootNode, 0);

                    sw.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only leaves produce a line, each holding its full path and value from ToString. Level 0
        /// is the root, so a blank line follows each top-level group.
        /// </summary>
        void WriteNode(StreamWriter sw, CidConfigNode node, int level)
        {
            if (node.Children.Count == 0)
            {
                sw.WriteLine(node.ToString());
                return;
            }

            foreach (CidConfigNode child in node.Children)
            {
                WriteNode(sw, child, level + 1);
                if (level == 0)
                    sw.WriteLine();
            }
        }


        #endregion
        #region Public Functions

        /// <summary>
        /// Returns false if the key is missing or the value cannot be converted, and in that case
        /// leaves value unchanged. A node with no value yields false and returns true. An int
        /// yields true unless it is 0.
        /// </summary>
        public bool TryGetBool(string key, ref bool value)
        {
            CidConfigNode node = GetNode(key);
            if (node == null)
                return false;

            try
            {
                value = Convert.ToBoolean(node.Value);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A node with no value yields "" and returns true. A bool yields "True" or "False", not
        /// sim or nao.
        /// </summary>
        public bool TryGetString(string key, ref string value)
        {
            CidConfigNode node = GetNode(key);
            if (node == null)
                return false;

            try
            {
                value = Convert.ToString(node.Value);
            }
            catch
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns false if the key is missing or val's type differs from the node's fixed type.
        /// Once a type is fixed, null clears the value. On an untyped node null is ignored and true
        /// is still returned.
        /// </summary>
        public bool TrySetNodeValue(string key, object val)
        {
            CidConfigNode node = GetNode(key);
            if (node == null)
                return false;

            bool done = true;

            lock(locker)
            {
                try
                {
                    node.Value = val;
                }
                catch
                {
                    done = false;
                }
            }

            return done;
        }


        #endregion

        /// <summary>
        /// Splits on '.' and follows children by exact name from the root, returning null at the
        /// first missing part. Parts are not trimmed, so "a. b" does not match. It expects the tree
        /// to exist.
        /// </summary>
        public CidConfigNode GetNode(string xpath)
        {
            string[] tags = xpath.Split('.');
            CidConfigNode node = m_RootNode;
            foreach(string tag in tags)
            {
                node = node[tag];
                if (node == null)
                    break;
            }

            return node;
        }

        /// <summary>
        /// Works like GetNode but creates each missing part, so it always returns a node. New nodes
        /// stay untyped until they get a value.
        /// </summary>
        public CidConfigNode GetOrCreateNode(string xpath)
        {
            string[] tags = xpath.Split('.');
            CidConfigNode node = m_RootNode;
            foreach (string tag in tags)
            {
                CidConfigNode childNode = node[tag];
                if (childNode == null)
                {
                    childNode = new CidConfigNode(node, tag);
                    node.Children.Add(childNode);
                    node = childNode;
                }
                else
                    node = childNode;
            }

            return node;
        }
    }


    /// <summary>
    /// One named node of the tree. It keeps its children in insertion order and holds at most one
    /// value.
    /// </summary>
    class CidConfigNode
    {
        CidConfigNode m_Parent;
        List<CidConfigNode> m_Children = new List<CidConfigNode>();
        string m_Name;
        object m_Value;
        /// <summary>
        /// Null until the first non-null value is set. After that, each new value must have exactly
        /// this type, with no conversion.
        /// </summary>
        Type m_ValueType;

        #region Public Properties
        public CidConfigNode Parent
        {
            get { return m_Parent; }
        }

        public List<CidConfigNode> Children
        {
            get { return m_Children; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public object Value
        {
            get { return m_Value; }
            // For example, a first value of 5 fixes the type as int, a later true throws
            // ArgumentException, and null is always accepted once typed, clearing the value but
            // keeping the type.
            set
            {
                if (m_ValueType == null)
                {
                    //Still undefined type, let it assume the datatype
                    if (value == null)
                        return;

                    m_Value = value;
                    m_ValueType = m_Value.GetType();
                }
                else
                {
                    if (value == null || value.GetType().Equals(m_ValueType))
                        m_Value = value;
                    else
                        throw (new System.ArgumentException());
                }

            }
        }

        public Type ValueType
        {
            get { return m_ValueType; }
        }

        /// <summary>
        /// The getter returns the first child with that exact name, or null. The setter replaces
        /// that child, or appends if none matches, and checks neither the given node's name nor its
        /// parent.
        /// </summary>
        public CidConfigNode this[string key]
        {
            get
            {
                CidConfigNode node = null;
                foreach (CidConfigNode n in m_Children)
                    if (n.Name == key)
                    {
                        node = n;
                        break;
                    }
                return node;
            }
            set
            {
                bool found = false;
                for (int i = 0; i < m_Children.Count; i++)
                    if (m_Children[i].Name == key)
                    {
                        found = true;
                        m_Children[i] = value;
                        break;
                    }

                if (!found)
                    m_Children.Add(value);
            }
        }

        #endregion

        public CidConfigNode(CidConfigNode parent, string name)
        {
            m_Parent = parent;
            m_Name = name;
        }

        /// <summary>
        /// Prefixes the parent's own ToString text and a dot, then the name, then =value in the
        /// file's format. With parents that hold no value, a node b under a holding 12 gives
        /// a.b=12, true gives a.b=sim and the string x gives a.b="x".
        /// </summary>
        public override string ToString()
        {
            string ret = "";
            if (m_Parent != null)
            {
                ret = m_Parent.ToString();
                if (ret.Length > 0)
                    ret += ".";
            }

            ret += m_Name;

            if (m_Value != null)
            {
                string sVal = "";
                if (m_ValueType.Equals(typeof(bool)))
                {
                    if ((bool)m_Value == true)
                        sVal = "sim";
                    else
                        sVal = "nao";
                }
                else if (m_ValueType.Equals(typeof(Int32)))
                    sVal = ((Int32)m_Value).ToString();
                else
                    sVal = "\"" + m_Value.ToString() + "\"";

                ret += ("=" + sVal);
            }


            return ret;
        }
    }


    /// <summary>
    /// Root of the tree. It prints as "", so its children's paths start with no prefix and no dot.
    /// </summary>
    class CidConfigRootNode : CidConfigNode
    {
        public CidConfigRootNode() : base(null, "root") { }
        public override string ToString()
        {
            return "";
        }
    }
}
