using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A config table: the JSON array in Resources/Data named after the table class, one record per row.
/// </summary>
public class BNDataTable<T>
{
    public List<T> records;

    public BNDataTable()
    {
        TextAsset data = (TextAsset)Resources.Load("Data/" + GetType().Name);
        records = JsonConvert.DeserializeObject<List<T>>(data.text);
    }
}
