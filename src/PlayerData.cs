/*
 * Holds player names, volume levels and a win count in serializable form; the private fields carry
 * SerializeField, so Unity's JSON and inspector serialization include them.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
    [SerializeField] private string player1Name = "PLAYER 1";
    [SerializeField] private string player2Name = "PLAYER 2";
    [SerializeField] private float musicVolume = 0.125f;
    [SerializeField] private float sfxVolume = 0.4f;
    /// <summary>
    /// wins has no property, so within this class it changes only through the constructor or
    /// deserialization.
    /// </summary>
    [SerializeField] private int wins = 0;

    public string Player1Name { get => player1Name; set => player1Name = value; }
    public string Player2Name { get => player2Name; set => player2Name = value; }
    public float MusicVolume { get => musicVolume; set => musicVolume = value; }
    public float SfxVolume { get => sfxVolume; set => sfxVolume = value; }
    private PlayerData(string player1Name, string player2Name, float musicVolume, float sfxVolume, int wins)
    {
        this.player1Name = player1Name;
        this.player2Name = player2Name;
        this.musicVolume = musicVolume;
        this.sfxVolume = sfxVolume;
        this.wins = wins;
    }
    /// <summary>
    /// Chains to the private constructor with the same values as the field initializers.
    /// </summary>
    public PlayerData() : this ("PLAYER 1", "PLAYER 2", 0.125f, 0.4f, 0)
    {

    }
}
