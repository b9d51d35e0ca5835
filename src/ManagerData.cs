/*
 * Holds version and description strings for one info record, in a nested struct.
 */
using UnityEngine;

public class ManagerData
{
    public Data info;

    public struct Data
    {
        public string version;
        public string description;
    }
}
