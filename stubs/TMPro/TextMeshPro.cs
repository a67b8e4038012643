// Stand-in for TextMeshPro's TextMeshPro component (TextMesh Pro, old API). Not the real
// library: written from the game's calls. No text is drawn; bounds is a plain layout
// estimate made by ForceMeshUpdate().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public enum AlignmentTypes
    {
        Left,
        Center,
        Right
    }

    public class TextMeshPro : MonoBehaviour
    {
        // Average glyph advance, as a fraction of fontSize.
        public const float CharWidthPerFontSize = 0.5f;

        public float fontSize { get; set; } = 36f;
        public bool enableWordWrapping { get; set; }
        // Extra space between lines in hundredths of fontSize (em/100), as TextMesh Pro measures it.
        public float lineSpacing { get; set; }
        public float outlineWidth { get; set; }
        // Wrapping width in world units, used when enableWordWrapping is on.
        public float lineLength { get; set; }
        public string text { get; set; } = "";
        public AlignmentTypes alignment { get; set; }

        // Extent of the laid-out text in local space: x from 0 to the widest line, y from 0 down
        // to the last line. Set by ForceMeshUpdate().
        public Bounds bounds { get; private set; }

        public void ForceMeshUpdate()
        {
            List<string> lines = LayOut();
            float charWidth = fontSize * CharWidthPerFontSize;
            float width = 0f;
            foreach (string line in lines)
            {
                width = Math.Max(width, line.Length * charWidth);
            }

            float lineAdvance = Math.Max(0f, fontSize * (1f + lineSpacing / 100f));
            float height = lines.Count == 0 ? 0f : fontSize + (lines.Count - 1) * lineAdvance;
            bounds = new Bounds(new Vector3(width * 0.5f, -height * 0.5f, 0f), new Vector3(width, height, 0f));
        }

        // Splits text at '\n' and, with wrapping on, between words so no line is wider than
        // lineLength (a single word wider than that keeps a line of its own).
        List<string> LayOut()
        {
            List<string> lines = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return lines;
            }

            float charWidth = fontSize * CharWidthPerFontSize;
            foreach (string paragraph in text.Split('\n'))
            {
                if (!enableWordWrapping || lineLength <= 0f || charWidth <= 0f)
                {
                    lines.Add(paragraph.TrimEnd());
                    continue;
                }

                int maxChars = Math.Max(1, (int)(lineLength / charWidth));
                string current = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = current.Length == 0 ? word : current + " " + word;
                    if (candidate.Length > maxChars && current.Length > 0)
                    {
                        lines.Add(current);
                        current = word;
                    }
                    else
                    {
                        current = candidate;
                    }
                }
                lines.Add(current.TrimEnd());
            }
            return lines;
        }
    }
}
