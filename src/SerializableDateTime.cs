/*
 * Lets a DateTime go through Unity serialization by storing the long from ToBinary just before
 * serializing and rebuilding the DateTime just after. Implicit conversions work in both directions
 * between this wrapper and DateTime.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableDateTime : ISerializationCallbackReceiver {
    private DateTime dateTime = new DateTime();
    [SerializeField] private long dateTimeLong;

    public SerializableDateTime() {
        this.dateTime = new DateTime();
    }

    public SerializableDateTime(DateTime dt) {
        dateTime = dt;
    }

    public void OnBeforeSerialize() {
        dateTimeLong = dateTime.ToBinary();
    }

    public void OnAfterDeserialize() {
        dateTime = DateTime.FromBinary(dateTimeLong);
    }

    public static implicit operator DateTime(SerializableDateTime sdt) {
        return sdt.dateTime;
    }

    public static implicit operator SerializableDateTime(DateTime dt) {
        return new SerializableDateTime(dt);
    }

    public void Set(long binaryData) {
        dateTimeLong = binaryData;
        dateTime = System.DateTime.FromBinary(binaryData);
    }

    /// <summary>
    /// Updates only dateTime; dateTimeLong catches up at the next OnBeforeSerialize.
    /// </summary>
    public void Set(DateTime dt) {
        dateTime = dt;
    }

    public DateTime Get() {
        return dateTime;
    }
}
