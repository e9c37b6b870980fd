/*
 * Serializable pairing of a slot type with a score.
 */
using System;
using UnityEngine;

[Serializable]
public class SlotData
{
    [SerializeField] private ESlotType slotType;
    [SerializeField] private int score;
    public ESlotType SlotType { get => slotType; set => slotType = value; }
    public int Score { get => score; set => score = value; }

    public SlotData(ESlotType slotType, int score)
    {
        this.slotType = slotType;
        this.score = score;
    }
    /// <summary>
    /// Defaults to ESlotType.Null with a score of 0.
    /// </summary>
    public SlotData() : this(ESlotType.Null, 0)
    {

    }
}
