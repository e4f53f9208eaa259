/*
 * XMLNode is a Hashtable that maps keys to strings, nodes or node lists. GetObject walks a path
 * split on '>'. A segment that lands on a list makes the next segment an integer index into that
 * list, so "items>0>@name" reads the attribute of the first item. XMLNodeList is an ArrayList that
 * Push and Pop use as a stack.
 */
using UnityEngine;
using System.Collections;

//xml node, holds node attributes / children
//key field is "@name", e.g. node["@damage"]
public class XMLNode : Hashtable
{   
	public XMLNode()
    {  
    
	}
	
	public XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}
	
	public XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}
	
	public string GetValue(string path)
	{
		return GetObject(path) as string;
	}
	
	object GetObject(string path)
	{
		string[] split = path.Split('>');
      
        XMLNode n  = this;
        XMLNodeList nl = null;
        bool nlFlag = false;
       
        for (int i = 0; i < split.Length; ++i)
        {
            if (nlFlag)
            {
                n = (XMLNode)nl[int.Parse(split[i])];
                 
                nlFlag = false;
            
                continue;
            }
        
            // Any value that is not a list, whether a string, a node or null for a missing key, is
            // returned at once, and the remaining segments are ignored.
            object o = n[split[i]]; //get child object 
            
            if (o is ArrayList ) //object is a node list
            {
                nl = (XMLNodeList)o;
                nlFlag = true;
                continue;
            }
			
			return o;
        }
		
		// A path that ends on a list returns the list itself.
		if (nlFlag)
			return nl;
		
		return n;
	}
	
};

//xml node list, for node targeting
public class XMLNodeList : ArrayList
{
	public XMLNodeList()
    {
    }
	
	public XMLNode Pop()
    {
        XMLNode node = null;
        // On an empty list the index is -1 and the indexer throws.
        node = (XMLNode)this[Count - 1];
        Remove(node);
        return node;
    }

    public int Push(XMLNode item)
    {
        Add(item);
        // Returns the count after adding.
        return Count;
    }
    
	
};
