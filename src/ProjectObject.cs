using UnityEngine;

/// <summary>
/// A read-only record of one project; _things holds raw item ids that ParseThings trims into addresses.
/// </summary>
public class ProjectObject
{
    public string _id { get; private set; }
    public string _name { get; private set; }
    public string _description { get; private set; }
    public string _username { get; private set; }
    public string _creationDate { get; private set; }
    public string _modifyDate { get; private set; }
    public string[] _things { get; private set; }

    public ProjectObject(string id, string name, string description, string username, string creationDate,
    string modifyDate, string[] things)
    {
        _id = id;
        _name = name;
        _description = description;
        _username = username;
        _creationDate = creationDate;
        _modifyDate = modifyDate;
        _things = things;
    }
}
