/*
 * Static Black–Scholes helpers: standard normal density and cumulative values, d1 and d2, option
 * value for calls and puts, Black forward and futures variants, a lognormal value formula and the
 * greeks delta, gamma, rho, theta and vega. The sign argument iopt is 1 for a call and -1 for a
 * put and flips both the arguments of the cumulative normal and the result. Every cumulative value
 * comes from NormSDist, which integrates numerically through Integrator rather than using a closed
 * form.
 */
using System;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// This class contains only static convenience methods for calculating 
    /// BlackScholes option values, greek letters..., as well as (log) normal distribution values
    /// 
    /// The class is not a true representation of an option nor a generic option
    /// calculator class based on a model as selected by a user.
    /// </summary>
    public class OptionMaker
    {
        public static double NormSDist(double value)
        {
            double result = 0;
            int errno = 0;
            // Integrates the integrand supplied by NormSDistWrapper from -50 up to value; the
            // error code in errno is not checked, so result is returned whatever the integrator
            // reports.
            Integrator.autogk61integrator(-50, value, 0.000001, 10000, ref result, ref errno, new NormSDistWrapper());
            return result;
        }
        public static double NormDist(double x, double m, double s)
        {
            // Normal density with mean m and standard deviation s, which must be non-zero; for x =
            // m = 0 and s = 1 it gives 1/√(2π) ≈ 0.3989.
            double exponentnum = (x-m)*(x-m), exponentden = 2*s*s;
            double exponent = exponentnum / exponentden;
            return 1/(Math.Sqrt(2*Math.PI)*s)*Math.Exp(-exponent);
        }
        public static double BSDOne(double S, double X, double r, double q, double tyr, double sigma)
        {
            // d1; for S = X = 100, r = 0.05, q = 0, tyr = 1 and sigma = 0.2 it is (0 + 0.07)/0.2 =
            // 0.35.
            return (Math.Log(S / X) + (r - q + 0.5 * sigma * sigma)*tyr) / (sigma * Math.Sqrt(tyr));
        }
        public static double BSDTwo(double S, double X, double r, double q, double tyr, double sigma)
        {
            // d2 equals d1 minus sigma·√tyr; with the same inputs it is 0.35 − 0.2 = 0.15.
            return (Math.Log(S / X) + (r - q - 0.5 * sigma * sigma) * tyr) / (sigma * Math.Sqrt(tyr));
        }
        /*
			iopt = 1 call and iopt = -1 put
         */
        public static double BSOptionValue(double iopt, double S, double X, double r, double q,  double tyr,double sigma)
        {
            double foreignDiscounter = Math.Exp(-q *tyr), discounter = Math.Exp(-r * tyr);
            // Any non-positive S, X, tyr or sigma returns -1 instead of a value, since Log and the
            // divisions in d1 and d2 need them positive.
            if (S > 0 && X > 0 && tyr > 0 && sigma > 0)
            {
                double sDOne = NormSDist(iopt * BSDOne(S, X, r,  q,  tyr, sigma));
                double sDTwo = NormSDist(iopt * BSDTwo(S, X, r, q,tyr, sigma));
                // Worked call: 100·0.6368 − 100·e^−0.05·0.5596 ≈ 63.68 − 53.23 ≈ 10.45.
                return iopt * (S *foreignDiscounter* sDOne - X *discounter* sDTwo);
            }
            return -1;
        }

        public static double LNOptionValue0(double iopt, double M, double V, double X, double r, double tyr)
        {
            double z;
            // V must be positive for the square root and division; unlike BSOptionValue there is
            // no guard here.
            double first = ((M - Math.Log(X)) / (Math.Sqrt(V)));
            z = first + Math.Sqrt(V);
            double nsz = NormSDist(iopt*z), nsfz=NormSDist(iopt*first);
            return Math.Exp(-r * tyr) * iopt * (Math.Exp(M + (0.5) * V) * nsz - X * nsfz);
        }
        public static double BlackOptionValue(double iopt, double f, double X, double r, double rfgn, double tyr, double sigma)
        {
            // Turns the forward f into an equivalent spot and prices with rfgn as the yield, so
            // e^(−rfgn·tyr)·S equals f·e^(−r·tyr).
            double S= f*Math.Exp((rfgn-r)*tyr);
            return BSOptionValue(iopt, S, X, r, rfgn, tyr, sigma);
        }

        public static double BlackFuturesOptionValue(double iopt, double f, double X, double r, double tyr, double sigma)
        {
            // With rfgn equal to r the spot equals f, giving the Black futures-option value.
            return BlackOptionValue(iopt, f, X, r, r, tyr, sigma);
        }
        public static double BSNdashDOne(double S, double X, double r, double q, double tyr, double sigma)
        {
            return NormDist(BSDOne(S, X, r, q, tyr, sigma),0,1);
        }
        public static double BSOptionDelta(double iopt, double S, double X, double r, double q, double tyr, double sigma)
        {
            return iopt * Math.Exp(-q*tyr)* NormSDist(iopt * BSDOne(S, X, r, q, tyr, sigma));
        }
        public static double BSOptionGamma(double iopt, double S, double X, double r, double q, double tyr,double sigma)
        {
            // Gamma is the same for calls and puts, so iopt is not used.
            return BSNdashDOne(S, X, r,  q,  tyr, sigma) * Math.Exp(-q * tyr) / (S * sigma * Math.Sqrt(tyr));
        }

        public static double BSOptionRho(double iopt, double S, double X, double r, double q, double tyr,double sigma)
        {
            return iopt * X * tyr * Math.Exp(-r * tyr) * NormSDist(iopt * BSDTwo(S, X, r,  q,  tyr, sigma));
        }

        public static double BSOptionTheta(double iopt, double S, double X, double r, double q, double tyr, double sigma)
        {
            double v = BSOptionValue(iopt, S, X, r, q, tyr, sigma), 
                delta = BSOptionDelta(iopt, S, X, r, q, tyr, sigma), 
                gamma = BSOptionGamma(iopt, S, X, r, q, tyr, sigma);
            // Theta from the Black–Scholes equation, rV − (r−q)SΔ − ½σ²S²Γ, per year of tyr; it
            // uses BSOptionValue, so invalid inputs bring its -1 into this result.
            return r * v - (r - q) * S * delta - 0.5* (sigma*S)*(sigma*S) * gamma;
        }

        public static double BSOptionVega(double iopt, double S, double X, double r, double q, double tyr, double sigma)
        {
            return S * Math.Sqrt(tyr) * BSNdashDOne(S, X, r,q,  tyr, sigma) * Math.Exp(-q* tyr);
        }

        /*
         greek should be supplied as an integer with one of the following values
         value  : symbol : Name
         (1,     delta,    Delta)
         (2,     gamma,    Gamma)
         (3,     rho,      Rho)
         (4,     theta,    Theta)
         (5,     vega,     Vega),
         */
        public static double BSOptionGreeks(int igreek,double iopt, double S, double X, double r, double q, double tyr, double sigma)
        {
            double foreignDiscounter = Math.Exp(-q * tyr);
            // All five greeks are computed every time and one is picked below; any igreek other
            // than 1 to 5 returns -1.
            double theoValue = BSOptionValue(iopt, S, X, r, q, tyr, sigma);
            double sDOne = NormSDist(iopt * BSDOne(S, X, r,q, tyr, sigma));
            double dAsh = BSNdashDOne(S, X, r, q, tyr, sigma);

            double sDTwo = NormSDist(iopt * BSDTwo(S, X, r, q, tyr, sigma));

            double delta = iopt * foreignDiscounter* sDOne;
            double gamma = dAsh * foreignDiscounter / (S * sigma * Math.Sqrt(tyr));
            double rho = iopt * X * tyr * Math.Exp(-r * tyr) * sDTwo;
            double theta = r * theoValue - (r - q) * S * delta - 0.5 * (sigma * S) * (sigma * S) * gamma;
            double vega = S * Math.Sqrt(tyr) * dAsh * foreignDiscounter;
            
            double result = -1;
             switch (igreek)
            {
                case 1 : result =  delta;  break;
                     case 2: result = gamma; break;
                     case 3: result = rho; break;
                     case 4: result = theta; break;
                     case 5: result = vega; break;
            }
             return result;
        }

    }
}
