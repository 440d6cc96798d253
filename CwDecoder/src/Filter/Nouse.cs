/*
 * Estimates a slowly moving noise floor from the smallest recent input values and subtracts a
 * multiple of it from each sample. Process writes each value into two ring buffers of 2000 and 500
 * entries and takes the lower of their two minimums. It then eases ymavg toward that minimum by
 * 0.4% per call, and rn exposes 30% of that floor, never below 0.005.
 */
namespace Filter
{
    class Nouse
    {
        float[] ylong;
        float[] yshort;
        float ymin1 = 1, ymin2 = 1;
        float ymavg = 0.05F;
        public float rn = 0.1F;

        long kl = 1, kkl = 1, ks = 1, kks = 1;


        public Nouse()
        {
            ylong = new float[2000];
            yshort = new float[500];

            for (int i = 0; i < 2000; i++)
                ylong[i] = 1;
            for (int i = 0; i < 500; i++)
                yshort[i] = 1;

        }

        public float Process(float zin)
        {
            float y;
            long i;
            kl = kl + 1;
            if (kl == 2001) kl = 1;
            ks = ks + 1;
            if (ks == 501) ks = 1;
            kkl = kkl + 1;
            if (kkl >= 2000) kkl = 2000;
            kks = kks + 1;
            if (kks >= 500) kks = 500;
            if (kks > 2)
            {
                ylong[kl - 1] = zin;
                yshort[ks - 1] = zin;
                ymin1 = zin;
                ymin2 = zin;
            }
            for (i = 1; i <= kkl; i++)
                if (!(ylong[i - 1] > ymin1)) ymin1 = ylong[i - 1];
            for (i = 1; i <= kks; i++)
                if (!(yshort[i - 1] > ymin2)) ymin2 = yshort[i - 1];

            float m = ymin1;
            if (ymin2 < ymin1)
                m = ymin2;

            ymavg = ymavg + (m - ymavg) * 0.004f;
            rn = ymavg * 0.3F;

            if (rn < 0.005F)
                rn = 0.005F;

            // Example: zin 0.5 with ymavg 0.05 gives (0.5 - 0.12 - 0.05) * 1.1 = 0.363.
            y = (zin - ymavg * 2.4F - 0.05F) * 1.1F;

            return y;
        }

    }
}
