/*
 * Builds the JSON request and response messages for DSP settings. Each class picks a
 * JsonCommandType and returns from GetPayload an object whose properties form the message body.
 * Values are translated between user units and DSP units along the way. Balance and bass levels go
 * through the DspUtils dB conversions and distances become milliseconds through SoundSpeed. EQ and
 * crossover settings become biquad coefficients at 48 kHz, sent as fixed-point integers. EQ band
 * numbers are zero-based inside these objects and one-based in their payloads.
 */
using Communication.Audio;
using Communication.Zensania;
using Newtonsoft.Json;
using System;


namespace Communication.Zensania.Messages
{
    /// <summary>
    /// Holds the left and right levels as received, in DSP format. Left and Right convert them to
    /// dB on each read. GetPayload casts the stored values back to int, so the payload repeats the
    /// raw DSP numbers rather than dB.
    /// </summary>
    public class DspBalanceResponse: JsonResponse
    {
        readonly double left;
        readonly double right;

        public DspBalanceResponse(Destination d, int left, int right) : base(d)
        {
            this.left = left;            
            this.right = right;
        }


        public double Left =>  DspUtils.FromDspToDbFormat(left); 
        public double Right => DspUtils.FromDspToDbFormat(right);
                
        protected override JsonCommandType CommandType => JsonCommandType.DspBalance;

        protected override object GetPayload()
        {
            return new Payload{Left = (int)left, Right = (int)right};
        }
        
        public class Payload
        {
            public int Left { get; set; }
            public int Right { get; set; }
        }

        
    }

    /// <summary>
    /// Converts the dB levels to DSP integers once, in the constructor, and sends those integers.
    /// DspBalanceResponse takes integers of the same kind and turns them back into dB.
    /// </summary>
    public class DspBalance : JsonRequest
    {
        readonly int left, right;

        public DspBalance(Destination d, double dBvolumeLeft, double dBvolumeRight) : base(d)
        {
            left = DspUtils.FromdBToDspFormat(dBvolumeLeft);
            right = DspUtils.FromdBToDspFormat(dBvolumeRight);
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspBalance;
        
        protected override object GetPayload()
        {
            return new Payload { Left = left, Right = right };
        }

        class Payload
        {
            public int Left { get; set; }
            public int Right { get; set; }
        }
    }

    /// <summary>
    /// Takes the one-based band number from the device and stores it zero-based, so wire band 3
    /// becomes Band 2. The byte cast wraps at the edge, so wire band 0 becomes 255.
    /// </summary>
    public class DspEqParamsResponse : JsonResponse
    {
        byte band;
        double freq;
        double gain;
        double q;

        public DspEqParamsResponse(Destination d, byte band, double freq, double gain, double q) : base(d)
        {
            this.band = (byte)(band - 1);
            this.freq = freq;
            this.gain = gain;
            this.q = q;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEqParams;


        public byte Band => band;
        public double Frequency => freq;
        public double Gain => gain;
        public double Q => q;


        protected override object GetPayload()
        {
            // Re-encodes with the band one-based again and the frequency truncated to whole hertz
            // (99.9 becomes 99). Gain is rounded to one decimal and Q to three, and Math.Round
            // sends an exact midpoint to the even neighbour.
            return new Payload { Band = (byte)(band+1), Hz = (int)freq, Db = Math.Round(gain, 1), Q = Math.Round(q, 3) };
        }

        public class Payload
        {
            public byte Band { get; set; }
            public int Hz { get; set; }
            public double Db { get; set; }
            public double Q { get; set; }
        }
    }

    /// <summary>
    /// Stores the band zero-based as passed and sends it one-based, so band 0 goes out as 1 and
    /// band 255 wraps to 0 through the byte cast. Frequency, gain and Q are truncated and rounded
    /// as in DspEqParamsResponse.
    /// </summary>
    public class DspEqParams : JsonRequest
    {
        byte band;
        double freq;
        double gain;
        double q;

        public DspEqParams(Destination d, byte band, double freq, double gain, double q) : base(d)
        {
            this.band = band;
            this.freq = freq;
            this.gain = gain;
            this.q = q;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEqParams;

        protected override object GetPayload()
        {
            return new Payload { Band = (byte)(band+1), Hz = (int)freq, Db = Math.Round(gain, 1), Q = Math.Round(q, 3) };
        }

        class Payload
        {
            public byte Band { get; set; }
            public int Hz { get; set; }
            public double Db { get; set; }
            public double Q { get; set; }
        }
    }

    /// <summary>
    /// Uses the same band shift and rounding as DspEqParamsResponse but answers the
    /// DspEqParamsParametric command instead of DspEqParams.
    /// </summary>
    public class DspEqParamsParametricResponse : JsonResponse
    {
        byte band;
        double freq;
        double gain;
        double q;


        public DspEqParamsParametricResponse(Destination d, byte band, double freq, double gain, double q) : base(d)
        {
            this.band = (byte)(band - 1);
            this.freq = freq;
            this.gain = gain;
            this.q = q;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEqParamsParametric;

        public byte Band => band;

        public double Frequency => freq;

        public double Gain => gain;

        public double Q => q;

        protected override object GetPayload()
        {
            return new Payload { Band = (byte)(band + 1), Hz = (int)freq, Db = Math.Round(gain, 1), Q = Math.Round(q, 3) };
        }

        public class Payload
        {
            public byte Band { get; set; }
            public int Hz { get; set; }
            public double Db { get; set; }
            public double Q { get; set; }
        }
    }

    /// <summary>
    /// Encodes exactly like DspEqParams, with the band sent one-based and the same truncation and
    /// rounding, under the DspEqParamsParametric command.
    /// </summary>
    public class DspEqParamsParametric : JsonRequest
    {
        byte band;
        double freq;
        double gain;
        double q;

        public DspEqParamsParametric(Destination d, byte band, double freq, double gain, double q) : base(d)
        {
            this.band = band;
            this.freq = freq;
            this.gain = gain;
            this.q = q;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEqParamsParametric;

        protected override object GetPayload()
        {
            return new Payload { Band = (byte)(band + 1), Hz = (int)freq, Db = Math.Round(gain, 1), Q = Math.Round(q, 3) };
        }

        class Payload
        {
            public byte Band { get; set; }
            public int Hz { get; set; }
            public double Db { get; set; }
            public double Q { get; set; }
        }
    }

    /// <summary>
    /// Turns one EQ band setting into biquad coefficients in the constructor, designed for a fixed
    /// sample rate of 48000 Hz. The type string goes through EqualizerTypeHelper.FromString, and
    /// any result other than low shelf, high shelf or peaking throws. A bad type therefore fails
    /// when the message is built, not when it is sent.
    /// </summary>
    public class DspEqBand : JsonRequest
    {
        byte band;
        double b0;
        double b1;
        double b2;
        double a1;
        double a2;
        BiQuadFilter bq;
        const int sampleRate = 48000;
        
        public DspEqBand(Destination d, byte band, string type, double freq, double gain, double q) : base(d)
        {
            this.band = band;
            var t = EqualizerTypeHelper.FromString(type);
            // The shelving filters receive 1 where the peaking filter receives q, so the q
            // argument only affects peaking bands.
            switch (t)
            {
                case EqualizerType.LowShelf:
                    bq = BiQuadFilter.LowShelf(sampleRate, freq, 1, gain);
                    break;
                case EqualizerType.HighShelf:
                    bq = BiQuadFilter.HighShelf(sampleRate, freq, 1, gain);
                    break;
                case EqualizerType.Peaking:
                    bq = BiQuadFilter.PeakingEQ(sampleRate, freq, q, gain);
                    break;
                default:
                    throw new Exception($"Unknown filter type: {t}");
            }

            // The feedforward coefficients b0, b1 and b2 are copied unchanged; only a1 and a2 are
            // negated.
            b0 = bq.b0;
            b1 = bq.b1;
            b2 = bq.b2;
            //We have to inverse the sign of the coeffiecients that the dsp uses for iir filtering
            a1 = -1 * bq.a1;
            a2 = -1 * bq.a2;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEq;

        protected override object GetPayload()
        {
            // Each coefficient becomes an int through ToFixed, and the band is sent one-based, so
            // band 0 goes out as 1.
            return new Payload { Band = (byte)(band+1), B0 = b0.ToFixed(), B1 = b1.ToFixed(), B2 = b2.ToFixed(), A1 = a1.ToFixed(), A2 = a2.ToFixed() };
        }

        class Payload
        {
            public byte Band { get; set; }
            public int B0 { get; set; }
            public int B1 { get; set; }
            public int B2 { get; set; }
            public int A1 { get; set; }
            public int A2 { get; set; }
        }
    }

    /// <summary>
    /// Builds its coefficients exactly as DspEqBand does and differs only in sending the
    /// DspEqParametric command. A change to the filter maths in one class has to be copied to the
    /// other to keep them in step.
    /// </summary>
    public class DspEqBandParametric : JsonRequest
    {
        byte band;
        double b0;
        double b1;
        double b2;
        double a1;
        double a2;
        BiQuadFilter bq;
        const int sampleRate = 48000;

        public DspEqBandParametric(Destination d, byte band, string type, double freq, double gain, double q) : base(d)
        {
            this.band = band;
            var t = EqualizerTypeHelper.FromString(type);
            switch (t)
            {
                case EqualizerType.LowShelf:
                    bq = BiQuadFilter.LowShelf(sampleRate, freq, 1, gain);
                    break;
                case EqualizerType.HighShelf:
                    bq = BiQuadFilter.HighShelf(sampleRate, freq, 1, gain);
                    break;
                case EqualizerType.Peaking:
                    bq = BiQuadFilter.PeakingEQ(sampleRate, freq, q, gain);
                    break;
                default:
                    throw new Exception($"Unknown filter type: {t}");
            }

            b0 = bq.b0;
            b1 = bq.b1;
            b2 = bq.b2;
            //We have to inverse the sign of the coeffiecients that the dsp uses for iir filtering
            a1 = -1 * bq.a1;
            a2 = -1 * bq.a2;
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspEqParametric;

        protected override object GetPayload()
        {
            return new Payload { Band = (byte)(band + 1), B0 = b0.ToFixed(), B1 = b1.ToFixed(), B2 = b2.ToFixed(), A1 = a1.ToFixed(), A2 = a2.ToFixed() };
        }

        class Payload
        {
            public byte Band { get; set; }
            public int B0 { get; set; }
            public int B1 { get; set; }
            public int B2 { get; set; }
            public int A1 { get; set; }
            public int A2 { get; set; }
        }
    }

    /// <summary>
    /// Builds a Butterworth low-pass or high-pass biquad at 48 kHz. Any other type string throws in
    /// the constructor.
    /// </summary>
    public class DspFilter : JsonRequest
    {
        double b0;
        double b1;
        double b2;
        double a1;
        double a2;
        BiQuadFilter bq;
        const int sampleRate = 48000;
        DspFilterBlock block;


        public DspFilter(Destination d, DspFilterBlock block, string type, double freq, int phase) : base(d)
        {
            var t = EqualizerTypeHelper.FromString(type);
            switch (t)
            {
                case EqualizerType.Lowpass:
                    bq = BiQuadFilter.ButterworthLowPass(sampleRate, freq);
                    break;
                case EqualizerType.Highpass:
                    bq = BiQuadFilter.ButterworthHighPass(sampleRate, freq);
                    break;
                default:
                    throw new Exception($"Unknown filter type: {t}");
            }

            this.block = block;
            // Any nonzero phase negates all three feedforward coefficients. This inverts the
            // filter's output polarity without changing its magnitude response, so phase 180 and
            // phase 1 give the same coefficients. Phase 0 leaves them as computed.
            b0 = phase == 0 ? bq.b0 : -1 * bq.b0;
            b1 = phase == 0 ? bq.b1 : -1 * bq.b1;
            b2 = phase == 0 ? bq.b2 : -1 * bq.b2;
            //We have to inverse the sign of the coeffiecients that the dsp uses for iir filtering
            a1 = -1 * bq.a1;
            a2 = -1 * bq.a2;
        }

        protected override JsonCommandType CommandType
        {
            get
            {
                // The block picks which of the three filter commands is sent. A block value other
                // than None, Block1 or Block2 throws NotImplementedException when CommandType is
                // read, not when the message is created.
                switch (block)
                {
                    case DspFilterBlock.None:
                        return JsonCommandType.DspFilter;
                    case DspFilterBlock.Block1:
                        return JsonCommandType.DspFilterBlock1;
                    case DspFilterBlock.Block2:
                        return JsonCommandType.DspFilterBlock2;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        protected override object GetPayload()
        {
            // Only the five coefficients are set here, each converted by ToFixed.
            return new Payload { B0 = b0.ToFixed(), B1 = b1.ToFixed(), B2 = b2.ToFixed(), A1 = a1.ToFixed(), A2 = a2.ToFixed() };
        }

        class Payload
        {
            public byte Band { get; set; }
            public int B0 { get; set; }
            public int B1 { get; set; }
            public int B2 { get; set; }
            public int A1 { get; set; }
            public int A2 { get; set; }
        }
    }

    /// <summary>
    /// Sends the filter settings themselves rather than coefficients. The type string and phase go
    /// out unchanged and the frequency is truncated to whole hertz. The block selects the command
    /// as in DspFilter.
    /// </summary>
    public class DspFilterParams : JsonRequest
    {
        double freq;
        int phase;
        string type;
        DspFilterBlock block;

        public DspFilterParams(Destination d, DspFilterBlock block, double freq, string type, int phase) : base(d)
        {
            this.freq = freq;
            this.phase = phase;
            this.type = type;
            this.block = block;
        }

        protected override JsonCommandType CommandType
        {
            get
            {
                switch (block)
                {
                    case DspFilterBlock.None:
                        return JsonCommandType.DspFilterParams;
                    case DspFilterBlock.Block1:
                        return JsonCommandType.DspFilterParamsBlock1;
                    case DspFilterBlock.Block2:
                        return JsonCommandType.DspFilterParamsBlock2;
                    default:
                        throw new NotImplementedException();
                }
            }
        }


        protected override object GetPayload()
        {
            return new Payload { Hz = (int)freq, Phase = phase, Type = type };
        }

        class Payload
        {
            public int Hz { get; set; }
            public int Phase { get; set; }
            public string Type { get; set; }
        }
    }

    public class DspDelay : JsonRequest
    {
        double ms_left;
        double ms_right;
        
        /// <summary>
        /// Converts each distance to a delay through SoundSpeed.FromMeters and keeps the
        /// milliseconds, which is what the payload carries.
        /// </summary>
        public DspDelay (Destination d, double meters_left, double meters_right) : base(d)
        {
            ms_left = Audio.SoundSpeed.FromMeters(meters_left).TotalMilliseconds;
            ms_right = Audio.SoundSpeed.FromMeters(meters_right).TotalMilliseconds;
        }

        /// <summary>
        /// Converts the stored delay back to a distance and rounds it to 0.1 m, so MetersLeft
        /// reports one decimal place rather than the exact metres passed to the constructor.
        /// </summary>
        public double MetersLeft => Math.Round(SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(ms_left)),1);


        public double MetersRight => Math.Round(SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(ms_right)), 1);

        protected override JsonCommandType CommandType => JsonCommandType.DspDelay;

        protected override object GetPayload()
        {
            return new Payload { Ms_left = ms_left, Ms_right = ms_right };
        }

        class Payload
        {
            public double Ms_right { get; set; }
            public double Ms_left { get; set; }
        }
    }

    /// <summary>
    /// Stores the delays in milliseconds as received and exposes them as distances, rounded to 0.1
    /// m as in DspDelay. The payload repeats the milliseconds unchanged.
    /// </summary>
    public class DspDelayResponse : JsonResponse
    {
        double ms_left;
        double ms_right;


        public DspDelayResponse(Destination d, double ms_left, double ms_right) : base(d)
        {
            this.ms_left = ms_left;
            this.ms_right = ms_right;
        }

        public double MetersLeft => Math.Round(SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(ms_left)), 1);


        public double MetersRight => Math.Round(SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(ms_right)), 1);

        protected override JsonCommandType CommandType => JsonCommandType.DspDelay;

        protected override object GetPayload()
        {
            return new Payload { Ms_left = ms_left, Ms_right = ms_right };
        }

        public class Payload
        {
            public double Ms_right { get; set; }
            public double Ms_left { get; set; }
        }


    }

    /// <summary>
    /// The threshold passes through unchanged in both directions, with no unit conversion.
    /// </summary>
    public class DspCompressorResponse : JsonResponse
    {
        int threshold;

        public DspCompressorResponse(Destination d, int threshold) : base(d)
        {
            this.threshold = threshold;
        }
        
        public int Threshold => threshold;

        protected override JsonCommandType CommandType => JsonCommandType.DspCompressor;

        protected override object GetPayload()
        {
            return new Payload { Threshold = threshold};
        }

        public class Payload
        {
            public int Threshold { get; set; }
        }

    }

    public class DspCompressor : JsonRequest
    {
        int threshold;

        public DspCompressor(Destination d, int threshold) : base(d)
        {
            this.threshold = threshold;
        }
        
        public int Threshold => threshold;

        protected override JsonCommandType CommandType => JsonCommandType.DspCompressor;

        protected override object GetPayload()
        {
            return new Payload { Threshold = threshold };
        }

        public class Payload
        {
            public int Threshold { get; set;  }
        }
    }

    /// <summary>
    /// Sends an empty payload object, so the command type alone makes up the request.
    /// </summary>
    public class DspDumpDataRequest : JsonRequest
    {
        public DspDumpDataRequest(Destination d) : base(d)
        {
        }

        protected override JsonCommandType CommandType => JsonCommandType.DspDumpData;

        protected override object GetPayload()
        {
            return new Payload { };
        }
        class Payload
        {
        }
    }
    
    /// <summary>
    /// Shared body type: the ducking request and response send this object itself as their payload.
    /// </summary>
    public class DspDucking
    {
        public double Level { get; set; }
    }

    public class DspDuckingZensaniaResponse : JsonResponse
    {
        /// <summary>
        /// GetPayload returns the held object by reference, so changes made to it after
        /// construction show up in the payload. A null object is returned as the payload.
        /// </summary>
        public DspDuckingZensaniaResponse(Destination d, DspDucking dspDucking) : base(d)
        {
            DspDucking = dspDucking;
        }

        public DspDucking DspDucking { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDucking;

        protected override object GetPayload()
        {
            return DspDucking;
        }
    }

    public class DspDuckingZensaniaRequest : JsonRequest
    {
        /// <summary>
        /// Like the response, this holds the caller's object by reference and sends it as is, so
        /// later changes to its Level are what gets sent.
        /// </summary>
        public DspDuckingZensaniaRequest(Destination d, DspDucking dspDucking) : base(d)
        {
            DspDucking = dspDucking;
        }

        public DspDucking DspDucking { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDucking;

        protected override object GetPayload()
        {
            return DspDucking;
        }
    }
    
    /// <summary>
    /// Carries the peak compressor settings exactly as the request and response send them; no field
    /// is converted.
    /// </summary>
    public class DspCompressorPeak
    {
        public double Threshold { get; set; }
        public double Ratio { get; set; }
        public double Postgain { get; set; }
        public double Attack { get; set; }
        public double Hold { get; set; }
        public double Decay { get; set; }
    }

    public class DspCompressorPeakZensaniaResponse : JsonResponse
    {
        public DspCompressorPeakZensaniaResponse(Destination d, DspCompressorPeak dspCompressorPeak) : base(d)
        {
            DspCompressorPeak = dspCompressorPeak;
        }

        public DspCompressorPeak DspCompressorPeak { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspCompressorPeak;

        protected override object GetPayload()
        {
            return DspCompressorPeak;
        }
    }

    public class DspCompressorPeakZensaniaRequest : JsonRequest
    {
        public DspCompressorPeakZensaniaRequest(Destination d, DspCompressorPeak dspCompressorPeak) : base(d)
        {
            DspCompressorPeak = dspCompressorPeak;
        }

        public DspCompressorPeak DspCompressorPeak { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspCompressorPeak;

        protected override object GetPayload()
        {
            return DspCompressorPeak;
        }
    }
    
    /// <summary>
    /// Converts the DSP-format level to dB, drops the sign and rounds to a whole number, so a level
    /// that converts to -6.4 dB gives Level 6. Math.Round sends 5.5 to 6 and 6.5 to 6. This mirrors
    /// DspDynamicBass, which negates its level before converting.
    /// </summary>
    public class DspDynamicBassResponse : JsonResponse
    {
        public DspDynamicBassResponse(Destination d, double level) : base(d)
        {
            Level = (int)Math.Round(Math.Abs(DspUtils.FromDspToDbFormat(level)));
        }

        public double Level { get; private set; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDynamicBass;

        protected override object GetPayload()
        {
            // The payload carries the positive, rounded dB level, not the DSP value received.
            return new Payload { Level = Level };
        }

        public class Payload
        {
            public double Level { get; set; }
        }
    }

    /// <summary>
    /// Boost and frequency pass through unchanged. The payload's fields are nullable, but they are
    /// always filled from the properties here.
    /// </summary>
    public class DspDynamicBassV2Response : JsonResponse
    {
        public DspDynamicBassV2Response(Destination d, double boost, int freq) : base(d)
        {
            Boost = boost;
            Frequency = freq;
        }

        public double Boost { get; }
        public int Frequency { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDynamicBassV2;

        protected override object GetPayload()
        {
            return new Payload { Boost = Boost, Freq = Frequency };
        }

        public class Payload
        {
            public double? Boost { get; set; }
            public int? Freq { get; set; }
        }
    }

    /// <summary>
    /// Level is a positive cut in dB. GetPayload negates it before the DSP conversion, so Level 6
    /// is sent as the DSP value for -6 dB. The conversion runs on each GetPayload call rather than
    /// once in the constructor.
    /// </summary>
    public class DspDynamicBass : JsonRequest
    {
        public DspDynamicBass(Destination d, double level) : base(d)
        {
            Level = level;
        }

        public double Level { get; private set; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDynamicBass;

        protected override object GetPayload()
        {
            return new Payload { Level = DspUtils.FromdBToDspFormat(Level * -1) };
        }

        class Payload
        {
            public int Level { get; set; }
        }
    }

    /// <summary>
    /// Boost and frequency are sent as given, with none of the dB or DSP conversion that
    /// DspDynamicBass applies.
    /// </summary>
    public class DspDynamicBassV2 : JsonRequest
    {
        public DspDynamicBassV2(Destination d, double boost, int freq) : base(d)
        {
            Boost = boost;
            Frequency = freq;
        }

        public double Boost { get; }
        public int Frequency { get; }

        protected override JsonCommandType CommandType => JsonCommandType.DspDynamicBassV2;

        protected override object GetPayload()
        {
            return new Payload { Boost = Boost, Freq = Frequency};
        }

        public class Payload
        {
            public double Boost { get; set; }
            public int Freq { get; set; }
        }
    }
}
