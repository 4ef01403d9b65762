using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SplineMesh
{
    public class MeshUtility
    {
        /// <summary>
        /// Returns a copy of the mesh's triangles with the first two indices of each triangle
        /// swapped. This flips the winding and so the side each face points to, e.g. (0,1,2)
        /// becomes (1,0,2). The mesh itself is left unchanged.
        /// </summary>
        public static int[] GetReversedTriangles(Mesh mesh)
        {
            var result = mesh.triangles.ToArray();
            // Integer division: any trailing indices past the last full triple are left as they
            // are.
            int n = result.Length / 3;
            for (int i = 0; i < n; i++)
            {
                var a = result[i * 3];
                result[i * 3] = result[i * 3 + 1];
                result[i * 3 + 1] = a;
            }

            return result;
        }

        /// <summary>
        /// Update the given mesh with the given data. All parameters are not mandatory.
        /// If not specified, data is copied from source mesh.
        /// </summary>
        /// <param name="mesh">The mesh to update.</param>
        /// <param name="source">The mesh to clone in order to fill missing data.</param>
        /// <param name="triangles"></param>
        /// <param name="vertices"></param>
        /// <param name="normals"></param>
        /// <param name="uv"></param>
        /// <param name="uv2"></param>
        /// <param name="uv3"></param>
        /// <param name="uv4"></param>
        public static void Update(Mesh mesh, Mesh source,
            IEnumerable<int> triangles = null,
            IEnumerable<Vector3> vertices = null,
            IEnumerable<Vector3> normals = null,
            IEnumerable<Vector2> uv = null,
            IEnumerable<Vector2> uv2 = null,
            IEnumerable<Vector2> uv3 = null,
            IEnumerable<Vector2> uv4 = null,
            IEnumerable<Vector2> uv5 = null,
            IEnumerable<Vector2> uv6 = null,
            IEnumerable<Vector2> uv7 = null,
            IEnumerable<Vector2> uv8 = null)
        {
            mesh.hideFlags = source.hideFlags;
            // Copied before the vertices are assigned, so a source needing 32-bit indices can take
            // more than 65535 vertices.
            mesh.indexFormat = source.indexFormat;

            // There could be a previous mistake with triangle indexes resulting in an out of bounds error
            // Set to empty in order to reset the data
            mesh.triangles = new int[0];

            // Vertices are set while the triangles are empty, so the old indices are never checked
            // against the new vertex count.
            mesh.vertices = (vertices == null) ? source.vertices : vertices.ToArray();
            mesh.normals = (normals == null) ? source.normals : normals.ToArray();
            mesh.uv = (uv == null) ? source.uv : uv.ToArray();
            mesh.uv2 = (uv2 == null) ? source.uv2 : uv2.ToArray();
            mesh.uv3 = (uv3 == null) ? source.uv3 : uv3.ToArray();
            mesh.uv4 = (uv4 == null) ? source.uv4 : uv4.ToArray();
            mesh.uv5 = (uv5 == null) ? source.uv5 : uv5.ToArray();
            mesh.uv6 = (uv6 == null) ? source.uv6 : uv6.ToArray();
            mesh.uv7 = (uv7 == null) ? source.uv7 : uv7.ToArray();
            mesh.uv8 = (uv8 == null) ? source.uv8 : uv8.ToArray();
            // Triangles are set last, once the vertex count they index into is final.
            mesh.triangles = (triangles == null) ? source.triangles : triangles.ToArray();

            // Bounds come from the new vertices; tangents are computed from the normals and uv
            // just assigned.
            mesh.RecalculateBounds();

            mesh.RecalculateTangents();
        }
    }
}
