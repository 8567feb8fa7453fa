/// <summary>
/// Lists animation names as enum values numbered from zero in declared order.
/// </summary>
public enum Animation
{
	Idle,
	Idle1,
	Idle2,
	Idle3,
	Eyes,
	Outch,
	Bubble,
	Wind,
	Freeze,
	Steam,
}
