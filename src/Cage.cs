using UnityEngine;

public class Cage : MonoBehaviour
{
	public AllyAbility iAmBlocking;
	public Open open;
	public bool isOpening;

	private float timeToOpen = 5f;  // 5 seconds to open cage

	public StatBar progress;

	private bool check;

	private Health playerHealth;
    private MeshCollider meshCollider;
    private PlayerTriggerCollider playersTrigger;
    private void Start()
    {
        playerHealth = Player.Instance.GetAbility<Health>();
        meshCollider = GetComponent<MeshCollider>();
        playersTrigger = Player.Instance.ptc;
        progress = UIController.Instance.progressBar;
    }

	public Bot bossEnemy = null;
    void OnDestroy()
    {
        // Lifts the cage's hold on the blocked ally.
        iAmBlocking.RemoveDeactivator(gameObject);
    }

    private void Update()
    {
		// While opening, the time left runs down on the progress bar that Open put up.
		if (isOpening) {
			timeToOpen -= Time.deltaTime;
			progress.FillAmount = timeToOpen / 5f;
			if (timeToOpen <= 0)
				progress.gameObject.SetActive(false);
		}
		// bossEnemy must be assigned; the cage goes once the boss has no health left or it is open.
		if (bossEnemy.GetAbility<Health> ().Value <= 0 || timeToOpen <= 0) {
			// Tells the player trigger the collider left first, so it does not keep a destroyed
			// collider.
			playersTrigger.OnTriggerExit (meshCollider);
			Destroy (gameObject);
		}
    }
}
