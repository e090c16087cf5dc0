using System;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// One named block of save data. Its owner fills savableValues when chunkSaveEvent is raised and
/// reads them back when chunkLoadEvent is raised; Saving writes and reads the values as JSON.
/// </summary>
public class SaveChunk : IDisposable
{
    public string id { get; private set; }

    /// <summary>
    /// Null until the chunk is first loaded or saved.
    /// </summary>
    public SavableValues savableValues { get; set; }

    public SecureEvent chunkSaveEvent { get; private set; } = new SecureEvent();
    public SecureEvent chunkLoadEvent { get; private set; } = new SecureEvent();

    public SaveChunk(string newId)
    {
        id = newId;
    }

    /// <summary>
    /// Takes the chunk out of Saving, so a destroyed owner is no longer saved or loaded.
    /// </summary>
    public void Dispose()
    {
        Saving.RemoveSaveChunk(this);
    }

    [Serializable]
    public class Pair<T>
    {
        public string id;
        public T value;
    }

    [Serializable]
    public class IntArray
    {
        public int[] values = new int[0];
        public IntArray() { }
        public IntArray(int[] newValues) { values = newValues; }
    }

    [Serializable]
    public class FloatArray
    {
        public float[] values = new float[0];
        public FloatArray() { }
        public FloatArray(float[] newValues) { values = newValues; }
    }

    [Serializable]
    public class BoolArray
    {
        public bool[] values = new bool[0];
        public BoolArray() { }
        public BoolArray(bool[] newValues) { values = newValues; }
    }

    [Serializable]
    public class StringArray
    {
        public string[] values = new string[0];
        public StringArray() { }
        public StringArray(string[] newValues) { values = newValues; }
    }

    /// <summary>
    /// Values stored by id, one list per type. A missing id reads as the type's default (an empty
    /// array for the array types).
    /// </summary>
    [Serializable]
    public class SavableValues
    {
        [SerializeField] private List<Pair<int>> _ints = new List<Pair<int>>();
        [SerializeField] private List<Pair<bool>> _bools = new List<Pair<bool>>();
        [SerializeField] private List<Pair<string>> _strings = new List<Pair<string>>();
        [SerializeField] private List<Pair<IntArray>> _intArrays = new List<Pair<IntArray>>();
        [SerializeField] private List<Pair<FloatArray>> _floatArrays = new List<Pair<FloatArray>>();
        [SerializeField] private List<Pair<BoolArray>> _boolArrays = new List<Pair<BoolArray>>();
        [SerializeField] private List<Pair<StringArray>> _stringArrays = new List<Pair<StringArray>>();

        public bool HasInt(string id) { return _ints.Exists(x => x.id == id); }
        public int GetInt(string id) { return Get(_ints, id, 0); }
        public void SetInt(string id, int value) { Set(_ints, id, value); }

        public bool HasBool(string id) { return _bools.Exists(x => x.id == id); }
        public bool GetBool(string id) { return Get(_bools, id, false); }
        public void SetBool(string id, bool value) { Set(_bools, id, value); }

        public string GetString(string id) { return Get(_strings, id, null); }
        public void SetString(string id, string value) { Set(_strings, id, value); }

        public IntArray GetIntArray(string id) { return Get(_intArrays, id, null) ?? new IntArray(); }
        public void SetIntArray(string id, IntArray value) { Set(_intArrays, id, value); }

        public FloatArray GetFloatArray(string id) { return Get(_floatArrays, id, null) ?? new FloatArray(); }
        public void SetFloatArray(string id, FloatArray value) { Set(_floatArrays, id, value); }

        public BoolArray GetBoolArray(string id) { return Get(_boolArrays, id, null) ?? new BoolArray(); }
        public void SetBoolArray(string id, BoolArray value) { Set(_boolArrays, id, value); }

        public StringArray GetStringArray(string id) { return Get(_stringArrays, id, null) ?? new StringArray(); }
        public void SetStringArray(string id, StringArray value) { Set(_stringArrays, id, value); }

        private static T Get<T>(List<Pair<T>> list, string id, T fallback)
        {
            Pair<T> pair = list.Find(x => x.id == id);
            return pair != null ? pair.value : fallback;
        }

        private static void Set<T>(List<Pair<T>> list, string id, T value)
        {
            Pair<T> pair = list.Find(x => x.id == id);
            if (pair == null)
            {
                pair = new Pair<T> { id = id };
                list.Add(pair);
            }
            pair.value = value;
        }
    }
}
