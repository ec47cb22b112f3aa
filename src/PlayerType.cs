// Who a character is: the player or one of the others that walk in when idle
public enum PlayerType
{
	player, other
}
