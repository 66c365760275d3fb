/*
 * Snaps a sprite to the pixel grid just for rendering when the current camera has a
 * PixelPerfectCamera with retroSnap on. OnWillRenderObject saves the real position and moves the
 * object to the snapped spot. OnRenderObject then puts it back, so game logic never sees the
 * snapped value.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour {
    private Sprite sprite;
    private Vector3 actualPosition;
    private bool shouldRestorePosition = false;

    private void Start() {
        var spriteRenderer = this.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null) {
            this.sprite = spriteRenderer.sprite;
        } else {
            this.sprite = null;
        }
    }

    void OnWillRenderObject() {
        var cam = Camera.current;
        if (!cam) {
            return;
        }

        var pixelPerfect = cam.GetComponent<PixelPerfectCamera>();
        bool retroMode = pixelPerfect == null ? false : pixelPerfect.retroSnap;

        if (!retroMode) {
            return;
        }

        this.shouldRestorePosition = true;
        this.actualPosition = this.transform.position;

        // Screen pixels per world unit, e.g. a 720-pixel-high camera with orthographicSize 5 gives
        // 72.
        float unitsToPixels = cam.pixelHeight / (2f * cam.orthographicSize);
        float invUnitsToPixels = 1f / unitsToPixels;

        var camInPixels = cam.transform.position.xy();
        var targetInPixels = actualPosition.xy();

        Vector2 delta = targetInPixels - camInPixels;
        var shift = new Vector2(0f, 0f);
        // An odd pixel count puts the camera centre on the middle of a pixel, so the grid is
        // offset by half a pixel.
        shift.x = (cam.pixelWidth % 2 == 0) ? 0f : 0.5f;
        shift.y = (cam.pixelHeight % 2 == 0) ? 0f : 0.5f;

        var originNormalization = new Vector2(0f, 0f);
        if (this.sprite != null) {
            // Keeps only the fractional part of the pivot, in sprite pixels, so a pivot off a
            // whole pixel stays aligned.
            originNormalization = this.sprite.pivot - new Vector2(Mathf.Floor(this.sprite.pivot.x), Mathf.Floor(this.sprite.pivot.y));
            if (!retroMode) {
                var unitsToSpritePixels = unitsToPixels / this.sprite.pixelsPerUnit;
                originNormalization *= unitsToSpritePixels;
            }
        }

        // Snap to camUnit texel

        if (retroMode) {
            var targetUnitsToPixels = pixelPerfect.assetsPixelsPerUnit;

            var invTargetUnitsToPixels = 1f / targetUnitsToPixels;
            var ratio = unitsToPixels / targetUnitsToPixels;

            shift.x /= ratio;
            shift.y /= ratio;

            // Rounds the offset from the camera to the asset pixel grid. For example, with 16
            // pixels per unit, zero shift and zero pivot fraction, an offset of 1.03 becomes 16.48
            // pixels, which rounds to 16 and gives 1.0.
            delta.x = (Mathf.Round(delta.x / invTargetUnitsToPixels - shift.x) + shift.x + originNormalization.x) * invTargetUnitsToPixels;
            delta.y = (Mathf.Round(delta.y / invTargetUnitsToPixels - shift.y) + shift.y + originNormalization.y) * invTargetUnitsToPixels;
        } else {
            delta.x = (Mathf.Round(delta.x / invUnitsToPixels - shift.x) + shift.x + originNormalization.x) * invUnitsToPixels;
            delta.y = (Mathf.Round(delta.y / invUnitsToPixels - shift.y) + shift.y + originNormalization.y) * invUnitsToPixels;
        }

        var targetInPixelsSnapped = delta + camInPixels;
        this.transform.position = new Vector3(targetInPixelsSnapped.x, targetInPixelsSnapped.y, actualPosition.z);
    }


    private void OnRenderObject() {
        if (this.shouldRestorePosition) {
            this.shouldRestorePosition = false;
            this.transform.position = this.actualPosition;
        }
    }
}
