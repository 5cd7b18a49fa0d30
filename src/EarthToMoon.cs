/*
 * Moves the player vehicle from one body to the other when this marker is selected through either
 * selection event. TravelToDestination first orbits the player around the starting body at its
 * current distance until the player is on the destination's side of it. It then eases the player
 * to the same distance from the destination. The tour object is cleared for the trip and set to
 * the destination on arrival, and isTravelling blocks a second trip meanwhile.
 */
using UnityEngine;
using System.Collections;
using SharedCode;

public class EarthToMoon : MonoBehaviour 
{
    public enum Type {Earth, Moon};

    public Transform earthTransform;
    public Transform moonTransform;
    Transform playerTransform;
    public float rotateAccel = 1.0f;
    public float rotateSpeed = 1.0f;
    public float travelTime = 1.0f;
    public AnimationCurve travelAnimation;    
    HoverSelector hoverSelector;
    public Type type;
    bool isTravelling;

    /// <summary>
    /// The hoverSelector is cached here because OnEnable subscribes to it, and Unity runs Awake
    /// before OnEnable.
    /// </summary>
    void Awake()
    {
        playerTransform = GameManager.instance.playerVehicle.transform;
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
    }

    void LateUpdate()
    {
        transform.LookAt(playerTransform);
    }

    void OnEnable()
    {
        Select.OnSelectPass += GoToDestination;
        hoverSelector.OnSelectEvent += GoToDestination;
    }

    void OnDisable()
    {
        Select.OnSelectPass -= GoToDestination;
        hoverSelector.OnSelectEvent -= GoToDestination;
    }

    /// <summary>
    /// Drops the event argument so hover and select events share one handler.
    /// </summary>
    void GoToDestination(HoverSelector.SelectionEvents SelectionEvent)
    {
        GoToDestination();
    }

    void GoToDestination()
    {        
        // A trip already under way ignores further selections of its marker.
        if (!isTravelling && Select.instance.GetLastHit().transform == transform)
        {
            isTravelling = true;
            GameManager.instance.tourManager.SetTourObject(null);
            StartCoroutine(TravelToDestination());
        }
    }

    IEnumerator TravelToDestination()
    {
        // type names the body the trip starts from, so the other body is the destination.
        Transform startTransform = type == Type.Earth ? earthTransform : moonTransform;
        Transform endTransform = type == Type.Earth ? moonTransform : earthTransform;

        Vector3 playerToStart = startTransform.position - playerTransform.position;
        float dist = playerToStart.magnitude;
        Vector3 xzPlayerDir = playerToStart.normalized;
        xzPlayerDir.y = 0.0f;
        Vector3 xzEndDir = (playerTransform.position - endTransform.position).normalized;
        xzEndDir.y = 0.0f;

        // angle is the player's polar angle around the start body, because subtracting π turns the
        // direction toward the start into the direction from it; it lies in (-2π, 0]. rotateDir is
        // -1 only for angles strictly between -π and -π/2. For example, a player-to-start
        // direction of (1, 0, 1) gives atan2 π/4, angle -3π/4 and rotateDir -1.
        float angle = Mathf.Atan2(xzPlayerDir.z, xzPlayerDir.x) - Mathf.PI;
        int rotateDir = angle < ((-Mathf.PI) * 0.5f) && angle > (-Mathf.PI) ? -1 : 1;

        float speed = 0.0f;
        // The orbit stops once the player-to-start and destination-to-player directions are within
        // 90°, meaning the player is on the destination's side of the start body. Speed ramps up
        // by rotateAccel rad/s² to at most rotateSpeed rad/s.
        while (Vector3.Angle(xzPlayerDir, xzEndDir) > 90.0f)
        {            
            if (speed < rotateSpeed)
            {
                speed += rotateAccel * Time.deltaTime;
                speed = Mathf.Clamp(speed, 0.0f, rotateSpeed);
            }

            angle += speed * rotateDir * Time.deltaTime;

            Vector3 pos = startTransform.position;
            pos.x += dist * Mathf.Cos(angle);
            pos.y = playerTransform.position.y;
            pos.z += dist * Mathf.Sin(angle);

            playerTransform.position = pos;

            xzPlayerDir = (startTransform.position - playerTransform.position).normalized;
            xzPlayerDir.y = 0.0f;
            xzEndDir = (playerTransform.position - endTransform.position).normalized;
            xzEndDir.y = 0.0f;

            yield return null;
        }

        Vector3 startPos = playerTransform.position;
        // The target keeps the orbit radius dist, measured from the destination along its line
        // toward the player.
        Vector3 seekPos = endTransform.position + (playerTransform.position - endTransform.position).normalized * dist;        

        float t = 0.0f;
        while (t < travelTime)
        {
            t += Time.deltaTime;
            playerTransform.position = Vector3.Lerp(startPos, seekPos, travelAnimation.Evaluate(t / travelTime));
            yield return null;
        }

        GameManager.instance.tourManager.SetTourObject(endTransform.gameObject);
        isTravelling = false;
    }
}
