/*
 * Builds game objects in code. Obj makes a named object, optionally under a parent at a local x
 * and y, and every other helper starts from such an object and adds components with their fields
 * set. Sprite, Effect and Hurtbox chain these calls. Effect builds a root holding an Effect
 * script, adds a Sprite child only when the clip has a length, and passes the root to
 * PlayerLoop.Prefab. SpriteBuffers builds a chain of six nested empty objects and stores five of
 * them on a ScaleBounceSprite. Each helper returns what it built, so callers can go on setting
 * fields.
 */
using UnityEngine;
using PowerTools;

namespace Example
{
    // small helpers for building scenes in code, as Unity's editor would from scene files
    public static class Build
    {
        public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            // Set after parenting, so x and y are relative to the parent, or are world coordinates
            // when there is none; z is always 0.
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false, int layer = 0)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            // The layer applies to the whole game object, so the default 0 overwrites any layer
            // set on it earlier.
            go.layer = layer;
            return box;
        }

        public static Rigidbody2D Body(GameObject go, float gravityScale = 1f)
        {
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = gravityScale;
            return body;
        }

        // a blank placeholder clip with a length
        public static AnimationClip Clip(string name, float length, bool loop = false)
        {
            return new AnimationClip(name, length, loop);
        }

        // a sprite with its animator, a renderer, and the clip it starts with
        public static GameObject Sprite(string name, GameObject parent, AnimationClip startClip = null)
        {
            GameObject sprite = Obj(name, parent);
            // startClip may be null; the player's and the adult's sprites in LDScene are built
            // with none.
            sprite.AddComponent<SpriteAnim>().m_startClip = startClip;
            sprite.AddComponent<Renderer>();
            return sprite;
        }

        // an effect prefab: gone when its clip ends, or after its time when it has no clip
        public static GameObject Effect(string name, float clipLength, float destroyAfterTime = 0f)
        {
            GameObject root = Obj(name);
            Effect effect = root.AddComponent<Effect>();
            // A clipLength of 0 or less gives no sprite, so only destroyAfterTime can end the
            // effect; LDScene's Sound passes 0 and 1.
            if (clipLength > 0f)
            {
                effect.m_sprite = Sprite("Sprite", root, Clip(name, clipLength));
                effect.m_destroyOnAnimEnd = true;
            }
            effect.m_destroyAfterTime = destroyAfterTime;
            // The child is attached before the root goes to PlayerLoop.Prefab, and the caller gets
            // back whatever that call returns.
            return PlayerLoop.Prefab(root);
        }

        public static EffectSpawnerData EffectData(string name, GameObject prefab, EffectSpawnerData.ePosition position = EffectSpawnerData.ePosition.Center)
        {
            EffectSpawnerData data = new EffectSpawnerData();
            data.m_name = name;
            data.m_prefab = prefab;
            data.m_position = position;
            return data;
        }

        // the squash and stretch buffers, nested so that each one's scale reaches the sprite
        public static GameObject SpriteBuffers(GameObject parent, ScaleBounceSprite bounce)
        {
            GameObject rotated = Obj("BufferRotated", parent);
            GameObject reverse = Obj("BufferRotatedReverse", rotated);
            GameObject floor = Obj("BufferFloor", reverse);
            GameObject center = Obj("BufferCenter", floor);
            GameObject left = Obj("BufferLeft", center);
            GameObject right = Obj("BufferRight", left);
            // BufferRotatedReverse sits between BufferRotated and BufferFloor but is not stored on
            // bounce.
            bounce.m_spriteBufferRotated = rotated.transform;
            bounce.m_spriteBufferFloor = floor.transform;
            bounce.m_spriteBufferCenter = center.transform;
            bounce.m_spriteBufferLeft = left.transform;
            bounce.m_spriteBufferRight = right.transform;
            return right;
        }

        public static HitRegister Hurtbox(string name, GameObject parent, GameObject messageTarget, float width, float height, string layer, bool parry = false)
        {
            GameObject go = Obj(name, parent);
            // The layer is looked up by name, so the name must match a layer the project defines.
            Box(go, width, height, true, LayerMask.NameToLayer(layer));
            HitRegister register = go.AddComponent<HitRegister>();
            register.m_messageTarget = messageTarget;
            register.m_parry = parry;
            return register;
        }
    }
}
