/*
 * Joins text fragments from slide shapes into the inherited task text, ending each with a newline.
 * For every fragment it records, in parallel lists sharing one index, its offsets and the slide
 * and shape it came from. Relocate uses those lists to turn an offset in the joined text back into
 * a source offset plus its slide and shape.
 */
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;

namespace IxtaTor.Models.Corrections
{
    public class PowerPointCorrectionTask : CorrectionTask
    {
        protected List<CorrectionPos> positions = new List<CorrectionPos>();
        protected List<Slide> slides = new List<Slide>();
        protected List<Shape> shapes = new List<Shape>();

        public void AddFregment(TextFregment fregment, Slide slide, Shape shape)
        {
            // Blank fragments are skipped and leave no list entries, so the lists stay aligned.
            if (string.IsNullOrEmpty(fregment.Text.Trim())) return;

            fregments.Add(fregment);
            Text += fregment.Text + "\n";
            // Example: the first fragment "Hi" at source start 5 gives (5, 0, 2), and Length
            // becomes 3, so the next fragment starts at task offset 3.
            positions.Add(new CorrectionPos(fregment.Start, Length, fregment.Length));
            slides.Add(slide);
            shapes.Add(shape);
            Length += fregment.Length + 1;
        }

        public int Relocate(int position, ref Slide slide, ref Shape shape)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                CorrectionPos pos = positions[i];
                // A position on a separator newline lies in no range and yields -1.
                if (position >= pos.StartInTask && position < pos.StartInTask + pos.Length)
                {
                    slide = slides[i];
                    shape = shapes[i];
                    // Example: position 4 in a fragment with task start 3 and StartInWord 10 maps
                    // to 11.
                    return pos.StartInWord + (position - pos.StartInTask);
                }
            }

            return -1;
        }
    }
}
