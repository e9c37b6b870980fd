/// <summary>
/// Null is zero, then Slot1 through Slot9, so SlotN has integer value N.
/// </summary>
public enum ESlotType
{
    Null,
    Slot1,
    Slot2,
    Slot3,
    Slot4,
    Slot5,
    Slot6,
    Slot7,
    Slot8,
    Slot9,
}
