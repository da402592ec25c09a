/*
 * Data holders for the list of supported languages and, for each type name, a modification stamp,
 * a count and its file names.
 */
using UnityEngine;
using System.Collections.Generic;

public class downloadConfig {
    public string [] supportLang;
    public List<changeData> lastChangeList = new List<changeData>();
}
public class changeData {
    public string typeName;
    public int lastModified;
    public int count;
    public string [] files;
}
