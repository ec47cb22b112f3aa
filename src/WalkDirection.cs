// The way a character faces when it stops walking
public enum WalkDirection
{
	left, right, inverse
}
