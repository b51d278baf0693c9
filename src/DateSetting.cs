/*
 * Extension methods that replace or offset one axis of a Transform's local or world position, its
 * Euler angles or its local scale, one axis of a Rigidbody's velocity, or the alpha of a
 * Material's color. The other components stay as they were. Each method reads the current value,
 * builds a new Vector3 or Color with one component changed, and assigns the whole value back,
 * because these properties return struct copies and editing a component of the copy would not
 * reach the object. The methods share no state and can be called in any order.
 */
using UnityEngine;

/// <summary>
/// 修改组件属性
/// </summary>
public static class DateSetting
{
    /// <summary>
    /// Offsets rather than replaces: a local position of (1, 2, 3) with y = 0.5 becomes (1, 2.5,
    /// 3), and a negative y moves it down by that amount.
    /// </summary>
    public static void AddLocalPositionY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.localPosition.x, transform.localPosition.y + y, transform.localPosition.z);
        transform.localPosition = v;
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 v = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = v;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        transform.localPosition = v;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 v = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        transform.localPosition = v;
    }

    /// <summary>
    /// The given value is a world coordinate, so under a moved, rotated or scaled parent the
    /// resulting localPosition can change on more than one axis.
    /// </summary>
    public static void SetPositionX(this Transform transform, float x)
    {
        Vector3 v = new Vector3(x, transform.position.y, transform.position.z);
        transform.position = v;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.position.x, y, transform.position.z);
        transform.position = v;
    }
    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 v = new Vector3(transform.position.x, transform.position.y, z);
        transform.position = v;
    }

    /// <summary>
    /// The two kept angles are read back from the stored rotation, so they come back normalized to
    /// the 0 to 360 range and may differ from the values last written, even though they describe
    /// the same orientation.
    /// </summary>
    public static void SetLocalEulerAnglesX(this Transform transform, float x)
    {
        Vector3 v = new Vector3(x, transform.localEulerAngles.y, transform.localEulerAngles.z);
        transform.localEulerAngles = v;
    }

    public static void SetLocalEulerAnglesY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
        transform.localEulerAngles = v;
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 v = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, z);
        transform.localEulerAngles = v;
    }

    public static void SetEulerAnglesX(this Transform transform, float x)
    {
        Vector3 v = new Vector3(x, transform.eulerAngles.y, transform.eulerAngles.z);
        transform.eulerAngles = v;
    }

    public static void SetEulerAnglesY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.eulerAngles.x, y, transform.eulerAngles.z);
        transform.eulerAngles = v;
    }

    public static void SetEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 v = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);
        transform.eulerAngles = v;
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 v = new Vector3(x, transform.localScale.y, transform.localScale.z);
        transform.localScale = v;
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 v = new Vector3(transform.localScale.x, y, transform.localScale.z);
        transform.localScale = v;
    }

    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 v = new Vector3(transform.localScale.x, transform.localScale.y, z);
        transform.localScale = v;
    }

    /// <summary>
    /// Set overwrites one velocity axis while Add shifts it: a velocity of (2, -3, 0) with
    /// AddVelocityY(5) becomes (2, 2, 0).
    /// </summary>
    public static void SetVelocityX(this Rigidbody rigidbody, float x)
    {
        Vector3 v = new Vector3(x, rigidbody.velocity.y, rigidbody.velocity.z);
        rigidbody.velocity = v;
    }

    public static void SetVelocityY(this Rigidbody rigidbody, float y)
    {
        Vector3 v = new Vector3(rigidbody.velocity.x, y, rigidbody.velocity.z);
        rigidbody.velocity = v;
    }

    public static void SetVelocityZ(this Rigidbody rigidbody, float z)
    {
        Vector3 v = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, z);
        rigidbody.velocity = v;
    }

    public static void AddVelocityX(this Rigidbody rigidbody, float x)
    {
        Vector3 v = new Vector3(rigidbody.velocity.x + x, rigidbody.velocity.y, rigidbody.velocity.z);
        rigidbody.velocity = v;
    }

    public static void AddVelocityY(this Rigidbody rigidbody, float y)
    {
        Vector3 v = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + y, rigidbody.velocity.z);
        rigidbody.velocity = v;
    }

    public static void AddVelocityZ(this Rigidbody rigidbody, float z)
    {
        Vector3 v = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z + z);
        rigidbody.velocity = v;
    }

    /// <summary>
    /// Red, green and blue are kept and only alpha is replaced, so a = 0 makes the color fully
    /// transparent and a = 1 makes it opaque.
    /// </summary>
    public static void SetColorA(this Material matrial, float a)
    {
        Color c = new Color(matrial.color.r, matrial.color.g, matrial.color.b, a);
        matrial.color = c;
    }
}
