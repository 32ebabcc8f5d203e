// The stages of an avatar's quick task: walking to the room, working there with the ring running, rewards waiting, back to idle.
public enum EAvatarMoveState
{
	NONE,
	MOVING_TO_TASK,
	DOING_TASK,
	TASK_COMPLETED,
	RETURNING
}
