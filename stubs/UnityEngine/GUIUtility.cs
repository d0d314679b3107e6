// Stand-in of the Unity engine's GUIUtility for this project, not the real engine.
namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>
        /// This is only a field here that no control sets; Unity controls set it while they hold
        /// the mouse.
        /// </summary>
        public static int hotControl;

        static Vector3 Unclip(Vector2 p)
        {
            return new Vector3(p.x + GUI.offset.x, p.y + GUI.offset.y, 0);
        }

        public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
        {
            return GUI.matrix.MultiplyPoint(Unclip(guiPoint));
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 p = Unclip(pivotPoint);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Vector3 p = Unclip(pivotPoint);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
