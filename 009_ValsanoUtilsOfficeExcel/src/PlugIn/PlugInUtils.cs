/*
 * Merges one ribbon-style XML tree into another in place. Each element child of the incoming node
 * is matched against the owner's direct children, by label when it has one and otherwise by
 * element name. When replace is "true", a match is replaced by a copy; otherwise it is merged into
 * recursively. An unmatched child is copied in, placed by its order attribute if it has one or
 * appended otherwise, and unlike PlugInManager's merge, command attributes are not rewritten.
 */
using System;
using System.Xml;

namespace Valsano.Utils.Office.Excel.PlugIn
{
    public static class PlugInUtils
    {
        public static void MargeCommandXML(XmlNode xmlOwner, XmlNode xmlMarge)
        {
            foreach (XmlNode nodeMarge in xmlMarge.ChildNodes)
            {
                // Text and comment nodes have no Attributes collection and are skipped.
                if (nodeMarge.Attributes == null)
                {
                    continue;
                }
                XmlNode nodeOwner = null;
                XmlAttribute atrMarge = nodeMarge.Attributes["label"];
                if (atrMarge == null)
                {
                    nodeOwner = FindCommand(xmlOwner, nodeMarge.Name);
                }
                else
                {
                    nodeOwner = FindLabel(xmlOwner, atrMarge.Value);
                }
                if (nodeOwner != null)
                {
                    XmlAttribute atrReplace = nodeMarge.Attributes["replace"];
                    // Only the exact string true triggers replacement; any other value, or no
                    // attribute, merges into the matched node.
                    if (atrReplace != null && atrReplace.Value == "true")
                    {
                        // When xmlOwner is the document itself, its OwnerDocument is null, so the
                        // document is used directly.
                        XmlDocument doc = xmlOwner.OwnerDocument;
                        if (doc == null)
                        {
                            doc = xmlOwner as XmlDocument;
                        }
                        XmlNode nodenew = doc.ImportNode(nodeMarge, true);
                        // The whole existing subtree is swapped for the incoming one, which drops
                        // anything earlier merges had added beneath it.
                        nodeOwner.ParentNode.ReplaceChild(nodenew, nodeOwner);
                    }
                    else
                    {
                        MargeCommandXML(nodeOwner, nodeMarge);
                    }
                }
                else
                {
                    XmlDocument doc = xmlOwner.OwnerDocument;
                    if (doc == null)
                    {
                        doc = xmlOwner as XmlDocument;
                    }
                    XmlNode nodenew = doc.ImportNode(nodeMarge, true);

                    XmlAttribute atrOrder = nodeMarge.Attributes["order"];
                    if (atrOrder != null)
                    {
                        // InsertCommand imports its own copy, so nodenew from the line above is
                        // not the node that gets attached.
                        InsertCommand(doc, xmlOwner, nodenew);
                    }
                    else
                    {
                        xmlOwner.AppendChild(nodenew);
                    }
                }
            }
        }
        private static void InsertCommand(XmlDocument doc, XmlNode xmlOwner, XmlNode nodeNew)
        {
            XmlAttribute atrOrder = nodeNew.Attributes["order"];
            if (atrOrder != null)
            {
                // Convert.ToInt32 throws FormatException for non-numeric text, so a non-numeric
                // order stops the merge with an exception.
                int order = Convert.ToInt32(atrOrder.Value);

                XmlNode nodeBeforInsert = null;
                // 同じ位置に挿入されるコントロールが存在すれば、直前に挿入する
                foreach (XmlNode nodeExists in xmlOwner.ChildNodes)
                {
                    XmlAttribute atrExists = nodeExists.Attributes == null ? null : nodeExists.Attributes["order"];
                    if (atrExists != null)
                    {
                        int orderExists = Convert.ToInt32(atrExists.Value);
                        // The new node goes before the first sibling with a larger order. Among
                        // siblings ordered 10, 20 and 30, a new 20 lands after the existing 20 and
                        // before 30. Siblings without order are passed over, and if none is larger
                        // the node is appended.
                        if (order < orderExists)
                        {
                            nodeBeforInsert = nodeExists;
                            break;
                        }
                    }
                }
                XmlNode nodetoinsert = doc.ImportNode(nodeNew, true);
                if (nodeBeforInsert == null)
                {
                    xmlOwner.AppendChild(nodetoinsert);
                }
                else
                {
                    xmlOwner.InsertBefore(nodetoinsert, nodeBeforInsert);
                }
            }
            else
            {
                // Reached only when nodeNew has no order attribute, and MargeCommandXML calls this
                // only after finding one.
                xmlOwner.AppendChild(nodeNew);
            }
        }

        private static XmlNode FindLabel(XmlNode xmlOwner, string labelName)
        {
            // Returns the first direct child whose label equals labelName, or null; deeper levels
            // are not searched.
            foreach (XmlNode node in xmlOwner.ChildNodes)
            {
                if (node.Attributes == null)
                {
                    continue;
                }
                XmlAttribute atrLabel = node.Attributes["label"];
                if (atrLabel != null && atrLabel.Value == labelName)
                {
                    return node;
                }
            }
            return null;
        }
        private static XmlNode FindCommand(XmlNode xmlOwner, string CommandName)
        {
            foreach (XmlNode node in xmlOwner.ChildNodes)
            {
                if (node.Name == CommandName)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
