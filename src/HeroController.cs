/*
 * Spawns the hero avatar from a prefab and drives its animation controller from the map root's
 * vertical position. At most once per short delay, it samples that position and compares it with
 * the previous sample. A change of more than 10 units starts movement if the avatar is idle. A
 * change of less than 10 returns it to idle if it is moving.
 */
using UnityEngine;

public class HeroController : MonoBehaviour
{
    public MapManager mapManager;

    public GameObject[] avatarsPrefabs;

    public Canvas canv;
	public RectTransform mapRoot;

    private GameObject avatar;

    private int lastAvatarId;

	private IHeroAnimationController aController;

	private float lastY;
	private bool isWaitingPeriod;

    // Use this for initialization
    void Start()
    {
        CreateAvatar();
        lastAvatarId = 0;

		lastY = GetCurrentY ();
		isWaitingPeriod = false;
    }

    // Update is called once per frame
    void Update()
    {
		if (!isWaitingPeriod) 
		{
			isWaitingPeriod = true;
			float currY = GetCurrentY ();
			// A growing offset (lastY - currY < 0) is passed as isUp. A change of exactly 10
			// matches neither branch, so the state stays as it is.
			if (Mathf.Abs (lastY - currY) > 10 && aController.IsInIdle ()) {
				aController.StartMovement (lastY - currY < 0);
			} else
			if (Mathf.Abs (lastY - currY) < 10 && !aController.IsInIdle ()) {
				aController.StartIdle ();
			}
			lastY = currY;

			// The flag throttles sampling: the next sample waits until the delayed callback clears
			// it.
			GlobalActions.Instance.InvokeWithDelay (() => {
				isWaitingPeriod = false;
			}, GlobalActions._wait0dot01Second);
		}
    }

	private float GetCurrentY()
	{
		Vector3 dif = mapRoot.position;
		float y = Mathf.Abs (dif.y);
		// Dividing by the canvas scale measures the offset in canvas units rather than world
		// units, so the threshold of 10 applies in those units.
		return y / canv.transform.localScale.x;
	}

	private void CreateAvatar(int id = 0)
    {
        if (avatar != null)
        {
            Destroy(avatar);
        }
		
        // The avatar is parented under this object, and its controller is looked up on it right
        // after creation.
        avatar = Instantiate(avatarsPrefabs[id], transform);

        avatar.GetComponent<RectTransform>().localScale
			= new Vector3 (BASE_AVATAR_SCALE, BASE_AVATAR_SCALE, 1f);


        aController = avatar.GetComponent<IHeroAnimationController>();
    }

	public const float BASE_AVATAR_SCALE = 0.0033834584f;
	public static readonly int[] BLOCKS_AVATAR = new int[] { 0, 0, 0, 1, 2, 3, 3, 4, 4 };
}
