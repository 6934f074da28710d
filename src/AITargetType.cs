/*
 * The kinds of target an enemy AI can hold: nothing, a patrol waypoint, something seen (the
 * player, a light, food) or something heard.
 */
public enum AITargetType
{
    None,
    Waypoint,
    Visual_Player,
    Visual_Light,
    Visual_Food,
    Audio
}
