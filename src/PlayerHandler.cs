/*
 * Keeps each player's type, model, name and score plus a current-player value as
 * inspector-editable fields, exposed through read-write properties with no checks. ScriptHandler
 * calls Init during its Awake, and Init only stores the back-reference.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    [SerializeField] private EPlayerType player1Type;
    [SerializeField] private EPlayerType player2Type;
    [SerializeField] private EPlayerType currentPlayer;
    [SerializeField] private string player1Model;
    [SerializeField] private string player2Model;
    [SerializeField] private string player1Name;
    [SerializeField] private string player2Name;
    [SerializeField] private int player1Score;
    [SerializeField] private int player2Score;
    private ScriptHandler scriptHandler;
    public EPlayerType Player1Type { get => player1Type; set => player1Type = value; }
    public EPlayerType Player2Type { get => player2Type; set => player2Type = value; }
    /// <summary>
    /// Holds one EPlayerType value, the same type as the two per-player types, and nothing here
    /// checks that it matches either.
    /// </summary>
    public EPlayerType CurrentPlayer { get => currentPlayer; set => currentPlayer = value; }
    public string Player1Model { get => player1Model; set => player1Model = value; }
    public string Player2Model { get => player2Model; set => player2Model = value; }
    public string Player1Name { get => player1Name; set => player1Name = value; }
    public string Player2Name { get => player2Name; set => player2Name = value; }
    public int Player1Score { get => player1Score; set => player1Score = value; }
    public int Player2Score { get => player2Score; set => player2Score = value; }

    public void Init (ScriptHandler sh)
    {
        scriptHandler = sh;
    }
}
