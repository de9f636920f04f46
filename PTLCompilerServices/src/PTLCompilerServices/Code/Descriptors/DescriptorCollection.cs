using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DescriptorBases;
using Constants;
using Collections;
using Execution;

namespace PTLCompilerServices.Code.Descriptors
{
    /// <summary>
    /// Represents collection of Descriptors and offers methods to add 
    /// remove and search them by its attributes
    /// </summary>
    public class DescriptorCollection : IEnumerable
    {
        #region IEnumarable implementation

        /// <summary>
        /// Enumerator implementation
        /// </summary>
        /// <returns>Enumerator of underlying collection</returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerates in insertion order, from the list rather than the hashtable.
            return _descrList.GetEnumerator();
        }
        #endregion

        #region private fields
        /// <summary>
        /// Descriptors collection
        /// </summary>
        private List<IDescriptor> _descrList = new List<IDescriptor>();
        /// <summary>
        /// Name lookup index; it must always hold the same descriptors as _descrList, so every add
        /// and remove updates both.
        /// </summary>
        private System.Collections.Hashtable _descriptors = new Hashtable();

        #endregion

        #region public methods

        /// <summary>
        /// Adds descriptor to the collection. If descriptor with the same name
        /// already exists in the collection then function doesn't add it and returns "false"
        /// </summary>
        /// <param name="descr">Descriptor to add</param>
        /// <returns>True if descriptor added successfully or flase if descriptor with the same name already exists</returns>
        internal bool TryAdd(DescriptorBase descr)
        {
            // Names are compared case-sensitively as hashtable keys; a duplicate name is ignored
            // and the first descriptor kept.
            if (!_descriptors.ContainsKey(descr.GetName()))
            {
                _descriptors.Add(descr.GetName(), descr);
                _descrList.Add((IDescriptor)descr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds every descriptor even after a failure; returns false if at least one name was
        /// already present.
        /// </summary>
        internal bool AddRange(IEnumerable descrColl)
        {
            bool result = true;
            // Every item must be a DescriptorBase, otherwise the foreach cast throws
            // InvalidCastException.
            foreach (DescriptorBase descr in descrColl)
            {
                result &= this.TryAdd(descr);
            }
            return result;
        }

        /// <summary>
        /// Removes requested Descriptor from the collection without deleting it.
        /// </summary>
        /// <param name="descr">Descriptor to remove</param>
        /// <returns>Removed descriptor</returns>
        internal DescriptorBase Remove(DescriptorBase descr)
        {
            if (_descriptors.ContainsKey(descr.GetName()))
            {
                _descriptors.Remove(descr.GetName());
                // List removal uses Equals, so with duplicate entries only the first equal one is
                // removed.
                _descrList.Remove((IDescriptor)descr);
                return descr;
            }
            return null;
        }

        /// <summary>
        /// Removes requested Descriptor from the collection without deleting it.
        /// </summary>
        /// <param name="descrName">Descriptor name to remove</param>
        /// <returns>Removed Descriptor</returns>
        internal DescriptorBase RemoveByName(string descrName)
        {
            if (_descriptors.ContainsKey(descrName))
            {
                DescriptorBase descr = (DescriptorBase)_descriptors[descrName];
                _descriptors.Remove(descrName);
                _descrList.Remove((IDescriptor)descr);
                return descr;
            }
            return null;
        }

        /// <summary>
        /// Removes all Descriptors from the collection without deleting them.
        /// </summary>
        internal void Clear()
        {
            _descriptors.Clear();
            _descrList.Clear();
        }

        #endregion

        #region other functions
        /// <summary>
        /// Returns true if a descriptor with the specified name exists in the collection
        /// </summary>
        /// <param name="descrName">Descriptor name</param>
        internal bool ContainsName(string descrName)
        {
            return _descriptors.ContainsKey(descrName);
        }

        /// <summary>
        /// Returns number of descriptors in the collection
        /// </summary>
        internal int GetCount()
        {
            return _descrList.Count;
        }

        /// <summary>
        /// Indexer allows to retreive descriptor by its name
        /// </summary>
        /// <param name="descrName">Name of descriptor to retreive</param>
        /// <returns>Retreived descriptor</returns>
        internal DescriptorBase this[string descrName]
        {
            get
            {
                // Returns null for an unknown name, because the Hashtable indexer does not throw.
                return (DescriptorBase)_descriptors[descrName];
            }
        }

        /// <summary>
        /// Indexer allows to retreive descriptor by its position in collection. First one has index "0".
        /// </summary>
        /// <param name="num">Descriptor position in collection</param>
        /// <returns>Descriptro with according index</returns>
        internal DescriptorBase this[int num]
        {
            get
            {
                // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
                return (DescriptorBase)_descrList[num];
            }
        }

        /// <summary>
        /// Restores position of the descriptor by its instance
        /// </summary>
        /// <param name="descr">Descriptor reference</param>
        /// <returns>Index of the descriptor</returns>
        internal int IndexOfDescriptor(DescriptorBase descr)
        {
            return _descrList.IndexOf((IDescriptor)descr);
        }

        /// <summary>
        /// Descriptor at the position, as the indexer gives it.
        /// </summary>
        internal DescriptorBase GetItem(int num)
        {
            return this[num];
        }

        /// <summary>
        /// Descriptor with the key, or null.
        /// </summary>
        internal DescriptorBase FindByKey(string key)
        {
            return this[key];
        }

        #endregion
        #region Text deserialization
        /// <summary>
        /// Creates empty descriptor collection
        /// </summary>
        internal DescriptorCollection()
        {
        }

        /// <summary>
        /// Shallow copy: the new collection holds the same descriptor instances.
        /// </summary>
        internal DescriptorCollection Clone()
        {
            DescriptorCollection dc = new DescriptorCollection();
            DescriptorBase descr;
            for (int i = 0; i < this._descrList.Count; i++)
            {
                descr = (DescriptorBase)this._descrList[i];
                dc._descrList.Add((IDescriptor)descr);
                dc._descriptors.Add(descr.GetName(), descr);
            }
            return dc;
        }

        /// <summary>
        /// Only "constant" and "variable" elements are allowed; any other element aborts loading,
        /// and descriptors already added stay in the collection.
        /// </summary>
        private void LoadAreaDescriptors(XmlNode moduleNode)
        {
            string moduleName = moduleNode.Attributes["module"].Value;
            for (int node = 0; node < moduleNode.ChildNodes.Count; node++)
            {
                XmlNode childNode = moduleNode.ChildNodes[node];
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    if (childNode.Name == "constant")
                    {
                        try
                        {
                            // A duplicate name is skipped silently because the TryAdd result is
                            // ignored.
                            this.TryAdd((DescriptorBase)Constant2.Create(
                            childNode, moduleName));
                        }
                        catch (Exception)
                        {
                            // The original exception is dropped; only the module name and
                            // offending XML are kept.
                            throw new Exception(
                            "Error loading " + moduleName + " data area! SubNode: " + childNode.OuterXml);
                        }
                    }
                    else if (childNode.Name == "variable")
                    {
                        try
                        {
                            this.TryAdd((DescriptorBase)Variable2.Create(
                            childNode, moduleName));
                        }
                        catch (Exception)
                        {
                            throw new Exception(
                            "Error loading " + moduleName + " data area! SubNode: " + childNode.OuterXml);
                        }
                    }
                    else
                    {
                        throw new Exception(
                            "Error loading " + moduleName + " data area! SubNode: " + childNode.OuterXml);
                    }
                }
            }
        }

        /// <summary>
        /// Only "function" elements are allowed; text and comment nodes are skipped because only
        /// elements are checked.
        /// </summary>
        private void LoadFunctionsDescriptors(XmlNode moduleNode)
        {
            string moduleName = moduleNode.Attributes["module"].Value;
            for (int node = 0; node < moduleNode.ChildNodes.Count; node++)
            {
                XmlNode childNode = moduleNode.ChildNodes[node];
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    if (childNode.Name == "function")
                    {
                        try
                        {
                            this.TryAdd((DescriptorBase)FunctionDescriptor.Create(
                            childNode, moduleName));
                        }
                        catch (Exception)
                        {
                            throw new Exception(
                            "Error loading " + moduleName + " data area! SubNode: " + childNode.OuterXml);
                        }
                    }
                    else
                    {
                        throw new System.Exception(
                            "Error loading " + moduleName + " data area! Subnode: " + childNode.OuterXml);
                    }
                }
            }
        }

        /// <summary>
        /// Appends new descriptors from the specified external file
        /// </summary>
        /// <param name="fileName">External file name</param>
        internal bool LoadFromFile(string fileName)
        {
            XmlDocument xmldoc = new XmlDocument();
            // Load errors from XmlDocument are not caught here, unlike those in LoadDocument.
            xmldoc.Load(fileName);
            return LoadDocument(xmldoc);
        }

        /// <summary>
        /// Reads only the first "platform" element; every failure, including a missing element or
        /// attribute, becomes false, even after part of the file was loaded.
        /// </summary>
        internal bool LoadDocument(XmlDocument xmldoc)
        {
            try
            {
                XmlNode platNode =
                    xmldoc.GetElementsByTagName("platform")[0];
                if (platNode.Attributes["object"].Value == "functions")
                {
                    this.LoadFunctionsDescriptors(platNode);
                }
                else if (platNode.Attributes["object"].Value == "dataarea")
                {
                    this.LoadAreaDescriptors(platNode);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region ToString()
        /// <summary>
        /// Returns string which contains sorted names of all Descriptors, one per line
        /// </summary>
        /// <returns>
        /// String which contains sorted names of all Descriptors, one per line
        /// </returns>
        public override string ToString()
        {
            if (_descriptors != null)
            {
                // Creates List of items and sorts them
                List<string> res = new List<string>(_descriptors.Count);
                // Hashtable keys have no order, so they are sorted before building the text; e.g.
                // keys "b","a" give "a\nb\n".
                foreach (string key in _descriptors.Keys)
                {
                    res.Add(key);
                }
                res.Sort();
                string str = "";
                for (int i = 0; i < res.Count; i++)
                {
                    str += res[i] + "\n";
                }
                return str;
            }
            return base.ToString();
        }
        #endregion
    }
}
