/*
 * While isAiming is set, recomputes a grenade arc every frame from the aim transform and the
 * shared angle variables. GrenadePath.Calculate fills a 128-slot buffer, which is handed to a
 * PathPreview instance spawned on first use. The preview is destroyed when aiming stops or the
 * component is disabled. ShootGrenade spawns a pooled projectile and launches it with the velocity
 * implied by the first two buffered points.
 */
using UnityEngine;

namespace MyTPS
{
    public class BulletPath : MonoBehaviour
    {
        public GameObject pathPreview;
        public BulletObject bullet;
        public Transform aim;
        public FloatVariable grenadeVerticalAngleInput;
        public FloatVariable grenadeHorizontalAngleInput;
        public BoolVariable isAiming;

        private int grenadePathLength;
        private GameObject _pathPreview;
        private Vector3[] grenadePath = new Vector3[128];

        private void Update()
        {
            BulletPreview();
        }

        private void BulletPreview()
        {
            if (isAiming.value)
            {
                GrenadeDescription description;
                description.Gravity = bullet.gravity;
                description.Duration = bullet.destroyTime;

                float angle = grenadeVerticalAngleInput.value;

                float velocity = bullet.velocity;
                // Only angles below -15 actually lower the speed. (angle + 45) / 30 is at least 1
                // from -15 upward, 0.5 at -30, and clamps to 0 at -45 or below.
                if (angle < 45f)
                {
                    velocity *= Mathf.Clamp01((angle + 45f) / 30f);
                }

                // The return value is the count of valid points. The buffer keeps its 128 slots,
                // and the preview is given both the buffer and this count.
                grenadePathLength = GrenadePath.Calculate(aim.position, grenadeHorizontalAngleInput.value, angle, velocity, description, grenadePath, bullet.step);

                if (_pathPreview == null && pathPreview != null)
                {
                    _pathPreview = Instantiate(pathPreview);
                    _pathPreview.transform.parent = null;
                    _pathPreview.SetActive(true);
                }

                if (_pathPreview != null) // 已实例化完毕
                {
                    _pathPreview.transform.position = grenadePath[0];
                    PathPreview preview = _pathPreview.GetComponent<PathPreview>();
                    if (preview != null)
                    {
                        preview.points = grenadePath;
                        preview.pointCount = grenadePathLength;
                    }
                }
            }
            else
            {
                if (_pathPreview != null)
                {
                    Destroy(_pathPreview);
                    _pathPreview = null;
                }
            }
        }

        private void OnDisable()
        {
            if (_pathPreview != null)
            {
                Destroy(_pathPreview);
                _pathPreview = null;
            }
        }

        public void ShootGrenade()
        {
            GameObject gobj = ObjectPooler.instance.SpawnFromPool(bullet.name, aim.transform.position, aim.transform.rotation);
            // The launch velocity is the first path segment divided by step, matching the spacing
            // Calculate used. It reads whatever path was last computed, so before any aiming frame
            // both points are zero and so is the velocity.
            gobj.GetComponent<Bullet>().Fly(grenadePath[0], (grenadePath[1] - grenadePath[0]) / bullet.step);
        }
    }
}
