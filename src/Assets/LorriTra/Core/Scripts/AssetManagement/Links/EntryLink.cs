/*
 * Serializable key-and-link pairs behind the EntryLink contract of an untyped link plus a string
 * key. The variants differ only in how the key and link are stored and exposed.
 */
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Links
{
    [Serializable]
    public abstract class EntryLink<T> : EntryLink
    {
        [SerializeField] private T m_Link;
        [SerializeField] private string m_Id;

        public T Link => m_Link;
        public string ID => m_Id;

        public override object GetLink()
        {
            return Link;
        }

        public override string GetKey()
        {
            return ID;
        }
    }

    [Serializable]
    public abstract class KeyValueSerialized<T, TKey> : EntryLink
    {
        /// <summary>
        /// field: SerializeField serializes the auto-property's backing field while keeping the
        /// setter private.
        /// </summary>
        [field: SerializeField] public TKey ID { get; private set; }
        [field: SerializeField] public T Link { get; private set; }

        public override object GetLink()
        {
            return Link;
        }

        public override string GetKey()
        {
            // Calls ToString directly; the public variant below returns null for a null ID
            // instead.
            return ID.ToString();
        }
    }

    [Serializable]
    public abstract class KeyValueSerializedPublic<T, TKey> : EntryLink
    {
        [SerializeField] public TKey ID;
        [SerializeField] public T Link;

        public override object GetLink()
        {
            return Link;
        }

        public override string GetKey()
        {
            return ID?.ToString();
        }
    }

    public abstract class EntryLink
    {
        public abstract object GetLink();
        public abstract string GetKey();
    }
}
