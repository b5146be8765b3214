/*
 * Reads Wavefront OBJ text one line at a time into positions, texture coordinates, normals and
 * named groups of triangles. Finish then turns one named group into flat vertex and index arrays.
 * Each attribute list starts with a zero entry, so OBJ's 1-based indices, and the 0 that a missing
 * or unreadable index parses to, land directly on list positions. Faces go into whichever group
 * was declared last. Each triangle becomes three unshared vertices with sequential indices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// Both arrays null means Finish found no group with the requested name.
    /// </summary>
    struct ObjMesh {
        public ObjMeshResourceVertex[] Vertices;
        public uint[] Indices;

        public bool IsValid {
            get { return Vertices != null && Indices != null; }
        }
    }

    /// <summary>
    /// The group created by the parser's constructor has a null Name.
    /// </summary>
    class ObjGroup : List<ObjTriangle> {
        public string Name { get; set; }

        public ObjGroup() {
        }
    }

    struct ObjIndexedVertex {
        public int Position;
        public int Normal;
        public int Texture;

        /// <summary>
        /// Empty or unparsable text, such as the middle part of "1//3", gives 0, which points at
        /// the zero entry.
        /// </summary>
        static int ParseIndex(string value) {
            int index;
            if (!Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) {
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Tokens are position/texture/normal: "5" sets only the position, "5/2" adds texture 2,
        /// and "5/2/7" adds normal 7. Any part left out stays 0.
        /// </summary>
        public static ObjIndexedVertex Parse(string[] arg) {
            var result = new ObjIndexedVertex();

            result.Position = ParseIndex(arg[0]);
            if (arg.Length >= 2) {
                result.Texture = ParseIndex(arg[1]);
            }
            if (arg.Length >= 3) {
                result.Normal = ParseIndex(arg[2]);
            }

            return result;
        }
    }

    class ObjParser {
        List<Algae.Vector3> positions = new List<Algae.Vector3>();

        List<Algae.Vector3> normals = new List<Algae.Vector3>();

        List<Algae.Vector2> textures = new List<Algae.Vector2>();

        List<ObjGroup> groups = new List<ObjGroup>();

        /// <summary>
        /// Index 0 of every list holds a zero value, so 1-based OBJ indices need no adjustment.
        /// Faces before any "g" line go into the unnamed first group.
        /// </summary>
        public ObjParser() {
            positions.Add(Algae.Vector3.Zero);
            normals.Add(Algae.Vector3.Zero);
            textures.Add(Algae.Vector2.Zero);
            groups.Add(new ObjGroup());
        }

        /// <summary>
        /// Indexes the lists directly, so each index must lie within its list.
        /// </summary>
        ObjMeshResourceVertex GetVertex(ObjIndexedVertex v) {
            return new ObjMeshResourceVertex {
                Position = positions[v.Position],
                Normal = normals[v.Normal],
                Texture = textures[v.Texture]
            };
        }

        public ObjMesh Finish(string name) {
            // Takes the first group with that name; because the default group's Name is null,
            // Finish(null) selects it.
            ObjGroup group = groups.FirstOrDefault(g => g.Name == name);
            if (group == null) {
                return new ObjMesh();
            }

            // Three vertices per triangle with no sharing: triangle 2 fills vertices 6 to 8 and
            // indices 6, 7 and 8.
            var vertices = new ObjMeshResourceVertex[group.Count*3];
            var indices = new uint[group.Count*3];

            for (int i = 0; i < group.Count; i++) {
                ObjTriangle triangle = group[i];
                int vertOffset = i*3;
                uint indOffset = (uint) vertOffset;

                vertices[vertOffset + 0] = GetVertex(triangle.A);
                vertices[vertOffset + 1] = GetVertex(triangle.B);
                vertices[vertOffset + 2] = GetVertex(triangle.C);

                indices[vertOffset + 0] = indOffset + 0;
                indices[vertOffset + 1] = indOffset + 1;
                indices[vertOffset + 2] = indOffset + 2;
            }

            return new ObjMesh {
                Vertices = vertices,
                Indices = indices
            };
        }

        /// <summary>
        /// Only lines starting with one of these keywords followed by a space are used; anything
        /// else, comments included, is skipped.
        /// </summary>
        public void Parse(string line) {
            // Position
            if (line.StartsWith("v ")) {
                ParsePosition(line);
            } else if (line.StartsWith("vt ")) {
                ParseTexture(line);
            } else if (line.StartsWith("vn ")) {
                ParseNormal(line);

            } else if (line.StartsWith("g ")) {
                ParseGroup(line);
            } else if (line.StartsWith("f ")) {
                ParseFace(line);
            }
        }

        /// <summary>
        /// Invariant culture, so "1.5" parses the same under any locale; a value that fails to
        /// parse becomes 0.
        /// </summary>
        float ParseNumber(string value) {
            float number;
            if (!Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                number = 0;
            }

            return number;
        }

        /// <summary>
        /// Reads the first three numbers after the keyword; any further values are ignored.
        /// </summary>
        void ParsePosition(string line) {
            string[] split = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            positions.Add(new Algae.Vector3(ParseNumber(split[1]), ParseNumber(split[2]), ParseNumber(split[3])));
        }

        void ParseTexture(string line) {
            string[] split = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            textures.Add(new Algae.Vector2(ParseNumber(split[1]), ParseNumber(split[2])));
        }

        void ParseNormal(string line) {
            string[] split = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            normals.Add(new Algae.Vector3(ParseNumber(split[1]), ParseNumber(split[2]), ParseNumber(split[3])));
        }

        void ParseGroup(string line) {
            // The split limit of 2 keeps the whole rest of the line as the name, so "g my part"
            // names the group "my part".
            string[] split = line.Split(new[] {' '}, 2);
            groups.Add(new ObjGroup {
                Name = split[1]
            });
        }

        /// <summary>
        /// Reads only the first three vertex tokens, so each face line adds one triangle to the
        /// most recently declared group.
        /// </summary>
        void ParseFace(string line) {
            string args = line.Split(new[] {' '}, 2, StringSplitOptions.RemoveEmptyEntries)[1];
            string[] split = args.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            string[] splitA = split[0].Split('/');
            string[] splitB = split[1].Split('/');
            string[] splitC = split[2].Split('/');

            var triangle = new ObjTriangle {
                A = ObjIndexedVertex.Parse(splitA),
                B = ObjIndexedVertex.Parse(splitB),
                C = ObjIndexedVertex.Parse(splitC)
            };

            groups[groups.Count - 1].Add(triangle);
        }
    }
}
