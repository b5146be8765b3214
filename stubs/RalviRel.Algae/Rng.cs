// Stand-in for RalviRel.Algae (maths): deterministic xorshift32 random numbers.
namespace RalviRel.Algae {
    public class Rng {
        private uint state;

        public Rng(uint seed) {
            state = seed != 0 ? seed : 0x9E3779B9u;
        }

        public float NextSingle() {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            // top 24 bits, so the result is exactly representable and below 1
            return (state >> 8) * (1f / 16777216f);
        }
    }
}
