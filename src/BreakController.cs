/*
 * Shatters an object into rigidbody pieces. Each piece prefab is spawned near the hit point with a
 * small random offset and tilt, and gets extra drag, an impulse away from the hit and a random
 * spin. Each piece is then destroyed after a delay. Break is the entry point gated by damage and
 * passes no hit data, while DestroyObject can be called directly with a hit point, normal and
 * force. The break sound spawns at the position recorded in Start, and the object itself is
 * destroyed last.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakController : MonoBehaviour
{
    /// <summary>
    /// Break shatters the object only when damage is at least this value, so a value of 0 lets any
    /// hit break it.
    /// </summary>
    [Header("Damage To Break")]
    [Range(0, 100)]
    public float damageThreshold;

    /// <summary>
    /// One piece is spawned per entry, in list order. An empty list spawns no pieces but still
    /// plays the sound and destroys the object.
    /// </summary>
    public List<Rigidbody> piecePrefabs = new List<Rigidbody>();
    [Header("Destruction Controller")]
    public Transform piecesParent;
    public GameObject audioPrefab;
    /// <summary>
    /// Seconds before each piece is destroyed. Zero or less keeps the pieces.
    /// </summary>
    public float autoDestroyAfter = 12f;

    [Header("Spawn & Physics")]
    [SerializeField] private float spawnJitterRadius = 0.1f;
    [SerializeField] private float randomRotationDegrees = 10f;
    [SerializeField] private float baseImpulse = 0.8f;
    /// <summary>
    /// This much impulse is added per unit of impactForce. Break passes 0, so its pieces get
    /// baseImpulse alone.
    /// </summary>
    [SerializeField] private float impactImpulseMultiplier = 0.05f;
    [SerializeField] private float maxUpwardImpulse = 0.5f;
    [SerializeField] private float torqueImpulse = 0.8f;

    [Header("Safety Caps")]
    [SerializeField] private float maxInitialSpeed = 4f;
    [SerializeField] private float maxInitialAngularSpeed = 12f;

    [Header("Extra Damping")]
    [SerializeField] private float extraDrag = 0.2f;
    [SerializeField] private float extraAngularDrag = 0.2f;

    /// <summary>
    /// This is recorded once in Start, so the sound plays where the object began even if it has
    /// moved since.
    /// </summary>
    private Vector3 spawnPositionForAudio;

    private void Start()
    {
        spawnPositionForAudio = gameObject.transform.position;
    }

    public void Break(float damage)
    {
        if (damage >= damageThreshold)
        {
            DestroyObject(transform.position, Vector3.up, 0f);
        }
    }

    public void DestroyObject(Vector3 hitPoint, Vector3 hitNormal, float impactForce)
    {
        // A zero hit point is taken as "no hit data", so the pieces start at the object's own
        // position.
        Vector3 basePoint = (hitPoint == Vector3.zero) ? transform.position : hitPoint;
        // With no usable normal, the pieces push from the hit point toward the object's centre.
        // When the hit point is the centre this vector is zero, and the check below catches it.
        Vector3 baseDir = (hitNormal.sqrMagnitude > 1e-3f)
            ? hitNormal.normalized
            : (transform.position - basePoint).normalized;

        if (baseDir.sqrMagnitude < 1e-3f)
            baseDir = Vector3.up;

        // Spawn all pieces
        for (int i = 0; i < piecePrefabs.Count; i++)
        {
            var prefab = piecePrefabs[i];

            Vector3 jitter = Random.insideUnitSphere * spawnJitterRadius;
            Vector3 spawnPos = basePoint + jitter;
            // Adds a tilt of up to randomRotationDegrees about a random axis, on top of the
            // object's own rotation.
            Quaternion spawnRot = Quaternion.AngleAxis(
                Random.Range(-randomRotationDegrees, randomRotationDegrees),
                Random.onUnitSphere
            ) * transform.rotation;

            Rigidbody piece = Instantiate(prefab, spawnPos, spawnRot, piecesParent);

            // Rigidbody safety
            piece.collisionDetectionMode = CollisionDetectionMode.Continuous;
            piece.interpolation = RigidbodyInterpolation.Interpolate;
            // These are added to each prefab's own drag values rather than replacing them.
            piece.drag += extraDrag;
            piece.angularDrag += extraAngularDrag;

            // Impulse
            float impulseMag = Mathf.Max(0f, baseImpulse + impactForce * impactImpulseMultiplier);
            // The direction is the base direction turned a quarter of the way toward a random one.
            // For example, impactForce 20 gives a length of 0.8 + 20 × 0.05 = 1.8 before the
            // clamps.
            Vector3 dir = Vector3.Slerp(baseDir, Random.onUnitSphere, 0.25f).normalized * impulseMag;
            // Only the vertical part is limited, to within maxUpwardImpulse up or down; the
            // sideways parts are left as they are.
            dir.y = Mathf.Clamp(dir.y, -maxUpwardImpulse, maxUpwardImpulse);
            // An impulse lands only at the next physics step, so the speed cap is put on it here.
            dir = Vector3.ClampMagnitude(dir, maxInitialSpeed * piece.mass);

            piece.AddForce(dir, ForceMode.Impulse);

            // Torque
            Vector3 torque = Random.onUnitSphere * torqueImpulse;
            piece.AddTorque(torque, ForceMode.Impulse);

            // Clamp speeds the piece already had; the velocity doesn't hold the impulse yet
            if (piece.velocity.sqrMagnitude > maxInitialSpeed * maxInitialSpeed)
                piece.velocity = piece.velocity.normalized * maxInitialSpeed;

            // Sets a floor of 6, so a lower maxInitialAngularSpeed still allows that spin rate.
            piece.maxAngularVelocity = Mathf.Max(6f, maxInitialAngularSpeed);

            if (autoDestroyAfter > 0f)
                Destroy(piece.gameObject, autoDestroyAfter);
        }

        // The sound is spawned once after the loop, however many pieces there are.
        Instantiate(audioPrefab, spawnPositionForAudio, Quaternion.identity);
        // Runs after every piece has been spawned, so the pieces take their rotation and position
        // from the object before it is removed.
        Destroy(gameObject);
    }
}
