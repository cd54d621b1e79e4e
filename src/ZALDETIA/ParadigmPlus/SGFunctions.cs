/*
 * Static helpers for groups of line, arc and text primes: reading part-number and limitation text,
 * coloring layers, estimating perimeter and area, and a templating section that offsets a closed
 * outline. Text fields are found by scanning DrawText primes for a keyword and taking what follows
 * the first colon. The offset pipeline in GenerateFinalOffsetedPrimes corrects arc end angles,
 * chains the primes, merges duplicates and continuations, offsets and trims each piece against its
 * list neighbours, then flips negative-sweep arcs. All of it rests on VectorComponent directions
 * in radians and the tolerance-based on-prime and intersection tests at the end.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;
using ZALDETIA.Controls.RenderControl.Primes;

namespace ZALDETIA.ParadigmPlus
{
	/// <summary>
	/// Summary description for SGFunctions.
	/// </summary>
	public class SGFunctions
	{
		/// <summary>
		/// Parses plain numbers and simple fractions. With a slash after the first character, the
		/// numerator and denominator are converted and divided, so "3/4" gives 0.75 and "6/0" gives
		/// positive infinity rather than an error. A null or empty string returns 0 without
		/// logging. Any conversion failure is logged and yields 0, because the result is only
		/// assigned after both conversions succeed. Both conversions use the current culture's
		/// number format.
		/// </summary>
		public static double GetDecimal(string sValue)
		{
			if (sValue == null || sValue.Length <= 0)
				return 0;
			
			double dblResult = 0;//6/8

			try
			{
                // IndexOf returns 0 for a leading slash, which is not greater than 0, so "/4" goes
                // to Double.Parse and fails. Text such as "1 1/2" splits at the slash, and "1 1"
                // then fails to convert.
                if (sValue.IndexOf("/") > 0)
                    dblResult = Convert.ToDouble(sValue.Substring(0, sValue.IndexOf("/"))) / Convert.ToDouble(sValue.Substring(sValue.IndexOf("/") + 1));
                else
                    dblResult = System.Double.Parse(sValue);
            }
			catch (Exception ex)
			{
				// Failures go to the log file, and each call to Log replaces that file, so only
				// the latest failure is kept.
				Log(ex.Message + "\n" + ex.StackTrace);
			}

			return dblResult;


		}
		/// <summary>
		/// This function reads the type and width prime numbers from the prime set and 
		/// returns their text.
		/// </summary>
		/// <param name="oLC"></param>
		/// <param name="TypeLimitation"></param>
		/// <param name="WidthLimitation"></param>
		public static void GetTypeWidthLimitation(LayerContainer oLC, out string TypeLimitation, out string WidthLimitation)
		{
			// Both outputs start empty, so a layer with no matching text yields empty strings
			// rather than null; the Trim calls at the end rely on that.
			TypeLimitation = "";
			WidthLimitation = "";
			// The patterns contain no regex metacharacters, so each one is a plain
			// case-insensitive substring test. "Width: 3/4" and "maxwidth:3" both match the width
			// pattern.
			Regex regType = new Regex( "type:" , RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace );
			Regex regWidth = new Regex( "width:" , RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace );

			for (int i = 0; i < oLC.oPrimes.Count; i++)
			{
				// A prime counts as text when its runtime type name ends in DrawText, so any prime
				// class whose name ends that way is cast to DrawText.
				if ((oLC.oPrimes[i]).GetType().ToString().EndsWith("DrawText"))
				{
					DrawText oDText = (DrawText)oLC.oPrimes[i];
					// The type test runs first, so a text containing both keywords sets only
					// TypeLimitation. The value is everything after the first colon in the text,
					// and a later matching prime overwrites an earlier one. Example: "Type:
					// Tempered" gives " Tempered", which is trimmed at the end to "Tempered".
					if(regType.IsMatch(oDText.TextToDraw))  TypeLimitation = oDText.TextToDraw.Substring(oDText.TextToDraw.IndexOf(":")+1);
					else if(regWidth.IsMatch(oDText.TextToDraw))  WidthLimitation = oDText.TextToDraw.Substring(oDText.TextToDraw.IndexOf(":")+1);
				}
			}
			TypeLimitation = TypeLimitation.Trim();
			WidthLimitation = WidthLimitation.Trim();
		}

		/// <summary>
		/// Creates or truncates log.txt in the process's current directory and writes the message
		/// without a trailing newline, so each call leaves only its own message. An exception from
		/// file access is not caught here and reaches the caller, including when Log is called from
		/// GetDecimal's catch block.
		/// </summary>
		public static void Log(string message)
		{
			System.IO.StreamWriter logFile = System.IO.File.CreateText(@"log.txt");
			logFile.Write(message);
			logFile.Close();
		}

		/// <summary>
		/// Copies the color of the first prime into the layer: line and arc primes supply
		/// LineColor, text primes supply FontColor. Any other first prime type leaves the layer
		/// color as it was, and an empty list returns at once.
		/// </summary>
		public static void SetLCColorFromPrime(LayerContainer oLC)
		{
			if (oLC.oPrimes.Count <= 0)
				return;
			// The switch matches the full type name string, so a subclass of these prime classes
			// falls through and leaves the color unchanged.
			switch (oLC.oPrimes[0].GetType().ToString())
			{
				case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
					oLC.color = ((DrawLine)oLC.oPrimes[0]).LineColor;
					break;
				case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
					oLC.color = ((DrawArc)oLC.oPrimes[0]).LineColor;
					break;
				case "ZALDETIA.Controls.RenderControl.Primes.DrawText":
					oLC.color = ((DrawText)oLC.oPrimes[0]).FontColor;
					break;
			}  //End switch
		}

		/// <summary>
		/// Sets the Part Number for a group of primes.  This function will look for the Part Number 
		/// primes in the group.  If it cannot find them, it creates them and draws them inside the 
		/// inscribed rectangle.
		/// </summary>
		/// <param name="oLimits">The RectangleF object which represents the bounding rectangle for the glass group.</param>
		/// <param name="FontColor">The color of the Part Number that is something less distracting than red.</param>
		/// <param name="alPrimes">The ArrayList of the primes as read from the Prime Set.</param>
		/// <param name="sPartNumber">The part number svPartNumber variable in ascii85.</param>
		/// <param name="m_iPartNumberIndex">The index of the Part Number DrawText prime in the alPrimes ArrayList.</param>
		public static void SetPartNumber(RectangleF oLimits, System.Drawing.Color FontColor, ref ArrayList alPrimes, string sPartNumber, ref int m_iPartNumberIndex )
		{
			// A temporary LayerContainer wraps the list so the container-based overload can be
			// reused. Limits are recalculated first because that overload reads Limits both to
			// shrink the text and to center it when no anchor is found.
			LayerContainer l = new LayerContainer();
			l.oPrimes = alPrimes;
			PrimeHelper.RecalculateLimits(l);
			SetPartNumber(l, FontColor, sPartNumber, ref m_iPartNumberIndex);
			// The container's list is assigned back through the ref parameter, so the caller sees
			// the list after a part-number prime may have been appended.
			alPrimes = l.oPrimes;
			return;
		}
		/// <summary>
		/// Sets the Part Number for a group of primes.  This function will look for the Part Number 
		/// primes in the group.  If it cannot find them, it creates them and draws them inside the 
		/// inscribed rectangle.
		/// </summary>
		/// <param name="GlassLC">The LayerContainer of the glass group.</param>
		/// <param name="FontColor">The color of the Part Number that is something less distracting than red.</param>
		/// <param name="sPartNumber">The part number svPartNumber variable in ascii85.</param>
		/// <param name="m_iPartNumberIndex">The index of the Part Number DrawText prime in the GlassLC.oPrimes ArrayList.</param>
		public static void SetPartNumber(LayerContainer GlassLC, System.Drawing.Color FontColor, string sPartNumber, ref int m_iPartNumberIndex)
		{
			DrawText oDTPartNo=null; 
			// Bounds come from the container's Limits as they stand, so the caller must have
			// recalculated them after the last geometry change.
			RectangleF bounds = GlassLC.Limits;
			RectangleF oDTLocation;
			// An index above 0 reuses the DrawText at that position. An index of 0 or below, such
			// as the -1 that ReadPartNumber reports when nothing is found, takes the creation
			// branch.
			if (m_iPartNumberIndex>0)
			{
				// The cast requires the index to still point at a DrawText in this list. A stale
				// index or one taken from another list throws InvalidCastException or
				// ArgumentOutOfRangeException.
				oDTPartNo=(DrawText)GlassLC.oPrimes[m_iPartNumberIndex];
				// The rectangle is taken before the text changes, so the width change after
				// shrinking can be used to shift the label.
				oDTLocation=oDTPartNo.GetThisPrimeRect();
				oDTPartNo.TextToDraw=sPartNumber;

				// Shrinks the text so the Part Number does not go outside the glass.
				while ((bounds.Width - oDTPartNo.GetThisPrimeRect().Width <0 || bounds.Height - oDTPartNo.GetThisPrimeRect().Height < 0) && oDTPartNo.Size > .15 )
				{
					// Each pass removes 0.1 from Size while the text's rectangle is wider or
					// taller than the bounds and Size is above 0.15. Starting at 0.3, the sizes
					// tried are 0.3, 0.2 and 0.1, and the loop then stops even if the text still
					// overflows.
					oDTPartNo.Size=oDTPartNo.Size - .1f;
				}
				// X1 moves by half the change in rectangle width. A label that was 2 wide and is
				// now 3 wide moves X1 by +0.5; one that shrank from 3 to 2 moves it by -0.5.
				oDTPartNo.X1=oDTPartNo.X1 + (oDTPartNo.GetThisPrimeRect().Width - oDTLocation.Width) / 2;
			}
			else 
			{
				System.Drawing.PointF pt;
				// The anchor point comes from Truncation.GetBrabeRen. A NaN or infinite coordinate
				// is replaced by the matching coordinate of the bounds' center, so for a 10 by 4
				// limit box at the origin the fallback is 5 for X or 2 for Y.
				pt = Truncation.GetBrabeRen(GlassLC);
				if (float.IsNaN(pt.X) || float.IsInfinity(pt.X)) pt.X = bounds.X + (bounds.Width/2.0f);
				if (float.IsNaN(pt.Y) || float.IsInfinity(pt.Y)) pt.Y = bounds.Y + (bounds.Height/2.0f);
	
				//add part number if it isn't found, placed in the center of the glass
				oDTPartNo = new DrawText();
				// The face name is whatever the generic monospace family's string form is. The
				// style is 0 and the angle is 0.
				oDTPartNo.Face = new FontFamily( System.Drawing.Text.GenericFontFamilies.Monospace).ToString();
				oDTPartNo.Style=(short)0;
				oDTPartNo.X1=pt.X;
				oDTPartNo.Y1=pt.Y;
				oDTPartNo.TextToDraw=sPartNumber;
				oDTPartNo.Angle=0;
				oDTPartNo.RotateAtCorner=true;
				// New labels start at size 0.3 in the given color with ScaleSize set. They are
				// then shrunk to fit the shape's width at the anchor's height.
				oDTPartNo.Size=.3f;
				oDTPartNo.FontColor=FontColor;
				oDTPartNo.ScaleSize=true;
				oDTPartNo.TextToDraw=sPartNumber;

				// Width is measured at the anchor's Y by Truncation.GetWidthAt. Only width is
				// checked here, whereas the reuse branch also checks height against the bounds.
				float f = Truncation.GetWidthAt(GlassLC, pt.Y);

				// Uses the same 0.1 steps and the same 0.15 floor as the reuse branch.
				while (f - oDTPartNo.GetThisPrimeRect().Width < 0  && oDTPartNo.Size > .15 )
				{
					oDTPartNo.Size=oDTPartNo.Size - .1f;
				}

				//move it to 1/2 of its dimensions
				oDTPartNo.X1=oDTPartNo.X1 - oDTPartNo.GetThisPrimeRect().Width / 2;
				// X1 and Y1 held the anchor, so taking off half of the final rectangle's width and
				// height centers the label on the anchor. A 1.2 by 0.3 label anchored at (5,2)
				// ends with its corner at (4.4,1.85).
				oDTPartNo.Y1=oDTPartNo.Y1 - oDTPartNo.GetThisPrimeRect().Height / 2;

				GlassLC.AddPrime(oDTPartNo);
				// Count-1 is recorded as the label's index, so later calls that pass it back take
				// the reuse branch. This holds as long as AddPrime places the prime last.
				m_iPartNumberIndex=GlassLC.oPrimes.Count-1;

			}
		}

		/// <summary>
		/// Reads the primes in oLC for the Part Number prime.  This prime is marked by having the
		/// string, "partnumber:" in it.
		/// </summary>
		/// <param name="oLC">The LayerContainer holding the primes.</param>
		/// <returns>The text after "partnumber:", trimmed; empty if the Part Number is not found.</returns>
		public static string CheckPartNumber(LayerContainer oLC)
		{
			// Returns the first DrawText whose text contains "partnumber:" in any letter case, cut
			// after its first colon and trimmed. "PartNumber: AB-12 " gives "AB-12", and a layer
			// without such a prime returns an empty string.
			string sResult = "";

			Regex reg = new Regex( "partnumber:" , RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace );
			for (int i = 0; i < oLC.oPrimes.Count; i++)
			{
				if ((oLC.oPrimes[i]).GetType().ToString().EndsWith("DrawText"))
				{
					DrawText oDText = (DrawText)oLC.oPrimes[i];
					if(reg.IsMatch(oDText.TextToDraw))  
					{
						sResult=oDText.TextToDraw.Substring(oDText.TextToDraw.IndexOf(":")+1);
						// The break keeps the earliest match, whereas in GetTypeWidthLimitation
						// later matches win.
						break;
					}
				}
			}
			sResult=sResult.Trim();
			return sResult;
		}




		/// <summary>
		/// Reads the primes in alPrimes for the Part Number Text prime, which can then be calculated 
		/// for height & width for auto centering.
		/// </summary>
		/// <param name="alPrimes">The ArrayList of primes of a glass layer.</param>
		/// <param name="sPartNumber">The Part Number associated with the glass.
		/// If the Part Number is not found then the return value is empty.
		/// </param>
		/// <param name="m_iPartNumberIndex">The index in the alPrimes ArrayList which represents the Part Number.
		/// If the Part Number is not found then this will be set to -1.</param>
		public static void ReadPartNumber(ref ArrayList alPrimes, out string sPartNumber, out int m_iPartNumberIndex)
		{
			// No keyword is checked here, unlike CheckPartNumber. Every DrawText overwrites both
			// outputs, so the result is the last DrawText in the list with its full, untrimmed
			// text. When there is none, the outputs are "" and -1.
			sPartNumber = "";
			m_iPartNumberIndex = -1;

			for (int i = 0; i < alPrimes.Count; i++)
			{
				string PrimeType = alPrimes[i].GetType().ToString();
				// The comparison is against the exact full type name, so only DrawText itself
				// counts and a subclass does not.
				if(PrimeType == "ZALDETIA.Controls.RenderControl.Primes.DrawText")  
				{
					m_iPartNumberIndex = i;
					sPartNumber=((DrawText)alPrimes[i]).TextToDraw;
				}
			}
		} //End ReadPartNumber


		//==============================================================================
		//==CalcPerimeter ==
		/// <summary>
		/// Sums the length of the line primes and the arc primes to obtain
		/// the total perimeter for the glass.
		/// </summary>
		//==============================================================================
		public static void CalcPerimeter(ref float perimeter, ArrayList alPrimes)
		{
			// Lines add their Euclidean length and arcs add their Length property; text and other
			// primes add nothing. A line (0,0)-(3,4) plus an arc of Length 2 gives 7. The sum is
			// kept as a double and cast to float once at the end, and an empty list sets the
			// perimeter to 0.
			double dperimeter = 0;

			for (int i = 0; i < alPrimes.Count; i++)
			{
				string PType = alPrimes[i].GetType().ToString();
				switch(PType)
				{
					case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
						DrawLine dl = (DrawLine)alPrimes[i];
						dperimeter += Math.Sqrt(Math.Pow(dl.X2-dl.X1,2)+Math.Pow(dl.Y2-dl.Y1,2));
						break;
					case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
						DrawArc da = (DrawArc)alPrimes[i];
						dperimeter += da.Length;
						break;
				}	// End switch(PType)
			} // End for (int i = 0; i < alPrimes.Count; i++)

			perimeter = (float)dperimeter;
		} // End CalcPerimeter

		/// <summary>
		/// Returns the area of the space described by SourcePrimes
		/// </summary>
		/// <param name="area">Area of the space described by SourcePrimes</param>
		/// <param name="alPrimes">Primes to get area measurement</param>
		public static void CalcArea(ref float area, ArrayList alPrimes)
		{
			// An empty list returns without touching area, so the caller's value stays as it was.
			if (alPrimes.Count == 0)
				return;

			// Area is estimated by horizontal scanning. The bounding-box height is split into 60
			// strips, a horizontal test line is placed at each interior strip boundary, and the
			// widest span of crossings on each line, multiplied by the strip height, is summed.
			double dArea = 0.0;
			// Tolerance handed to PrimeHelper.DoTheyIntersect for each crossing test.
			float dTol = 0.002f;

			RectangleF boundRect = PrimeHelper.RecalculateLimitsPrimes(alPrimes);
			float minY = boundRect.Top;
			float maxY = boundRect.Bottom;

			double numSlices = 60;
			// With zero height, sliceWidth is 0 and the loop below does not run, so area becomes
			// 0. For a 10 by 6 box, sliceWidth is 0.1 and samples run from y = 0.1 upward while
			// below 6. That gives about 59 widths of 10 and an area near 59.
			double sliceWidth = (maxY-minY)/numSlices;

			ArrayList regions = new ArrayList();

			// Sampling starts one strip above the bottom and stops before the top, so the bottom
			// and top edges themselves are never sampled.
			for (double y = (minY + sliceWidth); y < maxY; y+= sliceWidth)
			{
				Region r = new Region();
				r.y = y;

				bool set = true;

				for (int tries = 0; tries < 1; tries++)
				{
					for (int primeIndex = 0; primeIndex < alPrimes.Count; primeIndex++)
					{
						// The test line runs from half a box width left of the box to half a box
						// width right of it, so it reaches every prime at that height. It is
						// rebuilt for every prime.
						DrawLine testline = new DrawLine(boundRect.X - boundRect.Width / 2, (float)y, boundRect.X + boundRect.Width * 1.5f, (float)y, 0.0f, System.Drawing.Color.Beige, 0);
						bool foundIntersection = false;
						double xIntersect = Double.NaN;
						double xSecondPt = Double.NaN;
						PointF intersectPt1 = PointF.Empty;
						PointF intersectPt2 = PointF.Empty;
						IntersectPoint ipType = IntersectPoint.PtIntersections;

						switch (alPrimes[primeIndex].GetType().ToString())
						{
							case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":

								DrawLine line = (DrawLine)alPrimes[primeIndex];
					
								// A line counts only when the result is PtIntersections, and its
								// first point gives the crossing X.
								ipType = PrimeHelper.DoTheyIntersect(testline, line, ref intersectPt1, ref intersectPt2, dTol);

								if (!ipType.Equals(IntersectPoint.PtIntersections)) break;

								foundIntersection = true;
								xIntersect = intersectPt1.X;
								xSecondPt = xIntersect;

								break;


							case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":

								DrawArc arc = (DrawArc)alPrimes[primeIndex];

								float unknown = (float)0;
								// Three arc outcomes are used. A single crossing is taken from the
								// first point. A crossing found at the arc start is taken from the
								// second point. With two crossings both X values are kept, so one
								// arc can widen the span on both sides.
								ipType = PrimeHelper.DoTheyIntersect(testline, arc, ref intersectPt1, ref intersectPt2, ref unknown, dTol);

								if (ipType.Equals(IntersectPoint.PtIntersections))
								{
									foundIntersection = true;
									xIntersect = intersectPt1.X;
									xSecondPt = xIntersect;
								}

								if (ipType.Equals(IntersectPoint.PtDiscoveredArcStart))
								{
									foundIntersection = true;
									xIntersect = intersectPt2.X;
									xSecondPt = xIntersect;
								}

								if (ipType.Equals(IntersectPoint.PtDiscoveredTwoPoints))
								{
									foundIntersection = true;
									xIntersect = intersectPt1.X;
									xSecondPt = intersectPt2.X;
								}

								break;
						}


						// The first crossing seeds both ends of the span, and later crossings only
						// widen it. The span is therefore the leftmost to the rightmost crossing
						// on the line, whatever lies between; crossings at x = 2, 8 and 5 give a
						// span from 2 to 8, recorded through SetLength.
						if (foundIntersection)
						{
							if (set)
							{
								r.x1 = xIntersect;
								r.x2 = xIntersect;
								set = false;
							}
							if (r.x1 > xIntersect) r.SetLength(xIntersect, r.x2);
							if (r.x2 < xIntersect) r.SetLength(r.x1, xIntersect);
							if (r.x1 > xSecondPt) r.SetLength(xSecondPt, r.x2);
							if (r.x2 < xSecondPt) r.SetLength(r.x1, xSecondPt);
						}


						
					}
				}

				regions.Add(r);
			}

			foreach (Region r in regions)
			{
				// A strip whose span ends are NaN is skipped, so a height with no recorded
				// crossing adds nothing.
				if (!(Double.IsNaN(r.x1) || Double.IsNaN(r.x2)))
				{
					dArea += r.length;
				}
			}

			// The strip widths are summed first and multiplied by the strip height once. This
			// equals adding width times height for each strip.
			dArea *= sliceWidth;

			area = (float)dArea;
		}

		//==============================================================================
		//==CalcAreaTest== 
		/// <summary>
		/// Approximates the area of the glass by summing the widths of horizontal slices
		/// between the lowest and the highest point of the primes.
		/// </summary>
		//==============================================================================
		public static void CalcAreaTest(ref float area, ArrayList alPrimes)
		{
			// An empty list returns without touching area.
			if (alPrimes.Count == 0)
				return;

			double dArea = 0.0;
			double ymax = 0;
			double ymin = 0;
			double xmax = 0;
			double xmin = 0;

			// The height is split into 50 strips here, against 60 in CalcArea.
			const double TIMES = 50;

			// Extremes are seeded from the first prime's start point only. They are then widened
			// by both endpoints of each later line or arc, and any other prime type is ignored. If
			// the first prime is neither a line nor an arc, the seeds stay at 0.
			switch (alPrimes[0].GetType().ToString())
			{
				case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":				
					DrawLine dl = (DrawLine)alPrimes[0];
					ymax = dl.Y1;
					ymin = dl.Y1;
					xmax = dl.X1;
					xmin = dl.X1;
					break;

				case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
					DrawArc da = (DrawArc)alPrimes[0];
					ymax = da.Y1;
					ymin = da.Y1;
					xmax = da.X1;
					xmin = da.X1;
					break;
			}

			for (int i = 1; i < alPrimes.Count; i++)
			{
				string PType = alPrimes[i].GetType().ToString();
				switch (PType)
				{
					case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
						DrawLine dl = (DrawLine)alPrimes[i];
						if(ymax <= dl.Y1)
						{
							ymax = dl.Y1;
						} 
						if(ymax <= dl.Y2)
						{
							ymax = dl.Y2;
						}
						if(ymin >= dl.Y1)
						{
							ymin = dl.Y1;
						} 
						if(ymin >= dl.Y2)
						{
							ymin = dl.Y2;
						}
						
						if(xmin >= dl.X1)
						{
							xmin = dl.X1;
						} 
						else if(xmin >= dl.X2)
						{
							xmin = dl.X2;
						}
						else if(xmax <= dl.X1)
						{
							xmax = dl.X1;
						} 
						else if(xmax <= dl.X2)
						{
							xmax = dl.X2;
						}

						break;

					case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
						DrawArc da = (DrawArc)alPrimes[i];
						if(ymax <= da.Y1)
						{
							ymax = da.Y1;
						} 
						if(ymax <= da.Y2)
						{
							ymax = da.Y2;
						}
						if(ymin >= da.Y1)
						{
							ymin = da.Y1;
						} 
						if(ymin >= da.Y2)
						{
							ymin = da.Y2;
						}
						
						if(xmin >= da.X1)
						{
							xmin = da.X1;
						} 
						else if(xmin >= da.X2)
						{
							xmin = da.X2;
						}
						else if(xmax <= da.X1)
						{
							xmax = da.X1;
						} 
						else if(xmax <= da.X2)
						{
							xmax = da.X2;
						}
						break;
				}
			}

			// Interval is the strip height. With ymin 0 and ymax 5 it is 0.1, and samples run from
			// 0.1 up to just under 5.
			double interval = (ymax - ymin) / TIMES;
			ArrayList setXvalue = new ArrayList();

			for (double ypoint = ymin + interval; ypoint < ymax; ypoint += interval)
			{
				Region r = new Region();
				r.y = ypoint;
				bool setIntersection = true;
				bool setBool = true;
				bool setBool2 = true;
				bool setBool3 = true;
				bool setBool4 = true;
				bool setBool5 = true;

				for(int i = 0; i < 1; i++)
				{
					for (int j = 0; j < alPrimes.Count; j++)
					{
						bool foundIntersection = false;
						double xIntersect = 0.0;

						string PType2 = alPrimes[j].GetType().ToString();
						switch(PType2)
						{
							case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
								DrawLine dl = (DrawLine)alPrimes[j];

								// A line counts when the sample height lies between its two end
								// heights, inclusive. X is then interpolated along the line, so
								// the line (0,0)-(4,8) at y = 2 gives x = 0 + (4/8)·2 = 1.
								if((dl.Y1 <= ypoint && dl.Y2 >= ypoint) ||
									(dl.Y1 >= ypoint && dl.Y2 <= ypoint)) 
								{
									xIntersect = dl.X1 + (((dl.X2 - dl.X1) / (dl.Y2 - dl.Y1)) * (ypoint - dl.Y1));
									foundIntersection = true;
								}
								break;
							case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
								DrawArc da = (DrawArc)alPrimes[j];

								if((da.Y1 <= ypoint && da.Y2 >= ypoint) ||
									(da.Y1 >= ypoint && da.Y2 <= ypoint)) 
								{
									// For arcs, Height/2 is used as the radius. The asin of the
									// height offset over that radius gives a reference angle,
									// which is taken as its absolute value. Start and end are
									// converted to radians with the degree-to-radian factor, and
									// EndAngle is added to StartAngle, so here EndAngle acts as a
									// sweep rather than an absolute end.
									double arcAngle = Math.Asin((ypoint - (da.CenterY))/(da.Height/2));
									arcAngle = Math.Abs(arcAngle);
									double angle2 = Math.PI - Math.Abs(arcAngle);
									double angle3 = Math.PI + Math.Abs(arcAngle);
									double angle4 = (2 * Math.PI) - Math.Abs(arcAngle);
									double angle5 = (2 * Math.PI) + Math.Abs(arcAngle);
									double startAngle = da.StartAngle * 0.0174532925;
									double endAngle = (da.StartAngle + da.EndAngle) * 0.0174532925;

									double TOL = 0.001;

									// If the reference angle is outside the arc's range, the
									// mirrored angles π−a, π+a, 2π−a and 2π+a are tried in that
									// order, and the first inside the range within 0.001 is used.
									// Example: radius 2, center (0,0), y = 1 gives a = π/6. For an
									// arc from 90° with EndAngle 180, the range is π/2 to 3π/2, so
									// a fails, π−a ≈ 2.618 fits, and x = 2·cos(2.618) ≈ −1.732.
									if(!((arcAngle > startAngle || Math.Abs(arcAngle - startAngle) <= TOL) && 
										(arcAngle < endAngle || Math.Abs(arcAngle - endAngle) <= TOL) && setBool))
									{
										if(((angle2 > startAngle || Math.Abs(angle2 - startAngle) <= TOL) && (angle2 < endAngle || Math.Abs(angle2 - endAngle) <= TOL)) && setBool2)
											arcAngle = angle2;
										else if(((angle3 > startAngle || Math.Abs(angle3 - startAngle) <= TOL) && (angle3 < endAngle || Math.Abs(angle3 - endAngle) <= TOL)) && setBool3)
											arcAngle = angle3;
										else if(((angle4 > startAngle || Math.Abs(angle4 - startAngle) <= TOL) && (angle4 < endAngle || Math.Abs(angle4 - endAngle) <= TOL)) && setBool4)
											arcAngle = angle4;
										else if(((angle5 > startAngle || Math.Abs(angle5 - startAngle) <= TOL) && (angle5 < endAngle || Math.Abs(angle5 - endAngle) <= TOL)) && setBool5)
											arcAngle = angle5;
										else
											xIntersect = da.Height/2 * Math.Cos(arcAngle) + da.CenterX;
									}
									// Only one crossing per arc is produced, so an arc met twice
									// at this height contributes a single X to the span.
									xIntersect = da.Height/2 * Math.Cos(arcAngle) + da.CenterX;

									foundIntersection = true;
								}
								break;
						}

						if(foundIntersection)
						{
							// As in CalcArea, the first crossing seeds the span and later ones
							// widen it. Every sample's length is then added below.
							if (setIntersection)
							{
								r.x1 = xIntersect;
								r.x2 = xIntersect;
								setIntersection = false;
							}
					
							if (r.x1 > xIntersect) r.SetLength(xIntersect, r.x2);
							if (r.x2 < xIntersect) r.SetLength(r.x1, xIntersect);
						}
				
					}
				}

				setXvalue.Add(r);
			}

			foreach (Region r in setXvalue)
			{
				dArea += r.length;
			}

			dArea *= interval;

			area = (float)dArea;
		} // End CalcAreaTest

		/// <summary>
		/// Paints every layer of the container, and every line, arc and text prime in it, with one
		/// color; other prime types keep their color. The layer color is set even for a layer with
		/// no primes. PC is passed by ref but never reassigned, so only the objects it refers to
		/// change.
		/// </summary>
		public static void SetColor(ref PrimeContainer PC, System.Drawing.Color color)
		{
			foreach (LayerContainer lc in PC.oLayers)
			{
				lc.color = color; //for display box

				for (int i=0; i< lc.oPrimes.Count; i++)
					switch(lc.oPrimes[i].GetType().ToString())
					{
						case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
							((DrawLine)lc.oPrimes[i]).LineColor=color;
							break;
						case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":
							((DrawArc)lc.oPrimes[i]).LineColor=color;
							break;
						case "ZALDETIA.Controls.RenderControl.Primes.DrawText":
							((DrawText)lc.oPrimes[i]).FontColor=color;
							break;
					}
			}
		}


        #region //Templating Algorithm



        /// <summary>
        /// Public distance tolerance, sized for the LineTolerance parameters of the methods below.
        /// </summary>
        public const double LINE_TOLERANCE = 0.01;
        /// <summary>
        /// Public angle tolerance, sized for the AngleTolerance parameters below, most of which
        /// compare radians.
        /// </summary>
        public const double ANGLE_TOLERANCE = 0.00001;



        /// <summary>
        /// Coarse kind of a prime as reported by GetPrimeType. NotSpecified covers text and every
        /// other class, and the switch statements below have no case for it.
        /// </summary>
        public enum GenericPrimeType
        {
            NotSpecified = 0,
            Line = 1,
            Arc = 2
        }



        /// <summary>
        /// Mutable 2D vector of X and Y components, used for every direction and distance in the
        /// templating code. Directions come from GetVectorArcTan in radians, measured from the
        /// positive X axis toward positive Y.
        /// </summary>
        public class VectorComponent
        {
            #region //Constructors

            public VectorComponent() { }
            public VectorComponent(double dNewXComponent, double dNewYComponent)
                : this()
            {
                this.XComponent = dNewXComponent;
                this.YComponent = dNewYComponent;
            }

            #endregion

            #region //Static Functions

            public static VectorComponent GenerateFromStartPointEndPoint(PointF StartPoint, PointF EndPoint)
            {
                // Vector from the start point to the end point: (1,2) to (4,6) gives (3,4), whose
                // magnitude is 5.
                return new VectorComponent(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y);
            }

            public static VectorComponent GenerateFromMagnitudeDirection(double Magnitude, double Direction)
            {
                // Polar to Cartesian conversion: magnitude 2 at direction π/2 gives about (0, 2),
                // with a tiny X left over from floating-point cos.
                return new VectorComponent(Magnitude * Math.Cos(Direction), Magnitude * Math.Sin(Direction));
            }

            public static VectorComponent GenerateFromDrawLine(DrawLine SourceLine)
            {
                return VectorComponent.GenerateFromStartPointEndPoint(new PointF(SourceLine.X1, SourceLine.Y1), new PointF(SourceLine.X2, SourceLine.Y2));
            }

            #endregion

            #region //Properties

            private double dXComponent;
            public double XComponent
            {
                get
                {
                    return dXComponent;
                }
                set
                {
                    if (dXComponent != value)
                    {
                        dXComponent = value;
                    }
                }
            }

            private double dYComponent;
            public double YComponent
            {
                get
                {
                    return dYComponent;
                }
                set
                {
                    if (dYComponent != value)
                    {
                        dYComponent = value;
                    }
                }
            }

            #endregion

            #region //Public Functions

            public double GetMagnitude()
            {
                // Euclidean length. A zero vector gives 0 here, while its direction is NaN, as
                // GetVectorArcTan shows.
                return Math.Sqrt(Math.Pow(XComponent,2d) + Math.Pow(YComponent,2d));
            }

            public double GetDirection()
            {
                return GetVectorArcTan(XComponent, YComponent);
            }

            public PointF GetTerminusPoint(PointF OriginPoint)
            {
                // Adds the components to the origin and narrows the result to float, so the point
                // carries float precision.
                return new PointF(Convert.ToSingle(OriginPoint.X + XComponent), Convert.ToSingle(OriginPoint.Y + YComponent));
            }

            #endregion

        }


        

        #region //Static Functions

        /// <summary>
        /// Maps the components to a direction from 0 to 2π, measured from the positive X axis
        /// toward positive Y. (−1, 1) gives −π/4 + π = 3π/4, and (1, −1) gives −π/4 + 2π = 7π/4. A
        /// vector just below the positive X axis comes out near 2π rather than near 0, which is why
        /// callers snap values within AngleTolerance of 2π to 0. X = 0 relies on the division
        /// giving ±infinity, so (0, −1) gives 3π/2, while (0, 0) gives NaN.
        /// </summary>
        public static double GetVectorArcTan(double XComponent, double YComponent)
        {

            if (XComponent < 0 && YComponent >= 0)
            {
                return Math.Atan(YComponent / XComponent) + Math.PI;
            }
            else if (XComponent < 0 && YComponent < 0)
            {
                return Math.Atan(YComponent / XComponent) + Math.PI;
            }
            else if (XComponent >= 0 && YComponent < 0)
            {
                return Math.Atan(YComponent / XComponent) + (2 * Math.PI);
            }
            else
            {
                return Math.Atan(YComponent / XComponent);
            }

        }

        /// <summary>
        /// Centroid of a polygon by the shoelace formula. Each edge adds its cross product to twice
        /// the signed area and weights the summed coordinates. The loop pairs each vertex only with
        /// the next one, so the last vertex must repeat the first to close the polygon. For
        /// (0,0),(2,0),(2,2),(0,2),(0,0), the cross terms sum to 8, the area is 4, and the x and y
        /// sums of 24 each give 24/(6·4) = 1, so the centroid is (1,1). Zero area divides by zero.
        /// </summary>
        public static PointF CalculateCenterOfMass(PointF[] SourceVerticies)
        {
            double area = 0;       
            double x = 0;          
            double y = 0;

            for (int i = 0; i < SourceVerticies.Length - 1; ++i)
            {
                area += SourceVerticies[i].X * SourceVerticies[i + 1].Y - SourceVerticies[i + 1].X * SourceVerticies[i].Y;
                x += (SourceVerticies[i].X + SourceVerticies[i + 1].X) * (SourceVerticies[i].X * SourceVerticies[i + 1].Y - SourceVerticies[i + 1].X * SourceVerticies[i].Y);
                y += (SourceVerticies[i].Y + SourceVerticies[i + 1].Y) * (SourceVerticies[i].X * SourceVerticies[i + 1].Y - SourceVerticies[i + 1].X * SourceVerticies[i].Y);

            }

            area *= (0.5);
            x *= 1 / (6 * area);
            y *= 1 / (6 * area);

            return new PointF(Convert.ToSingle(x), Convert.ToSingle(y));
        }

        /// <summary>
        /// Chains the primes into one path. Starting from the bottom-left endpoint, it picks a
        /// first prime and then repeatedly appends the unused prime that meets the previous end,
        /// reversing it when needed so each prime starts where the previous one ended. Returned
        /// primes are new clones. SortedToSourcePrimeBinding, when given, maps each clone to its
        /// source, and ReversedPrimeBindings records whether it was flipped. SourcePrimes is
        /// enumerated several times, so it must yield the same items in the same order each time.
        /// </summary>
        public static ADrawItems[] GetSortedPrimes(IEnumerable<ADrawItems> SourcePrimes, double LineTolerance, double AngleTolerance, Dictionary<ADrawItems, ADrawItems> SortedToSourcePrimeBinding, Dictionary<ADrawItems,bool> ReversedPrimeBindings)
        {
            List<ADrawItems> oSortedPrimes = new List<ADrawItems>();
            List<ADrawItems> oSourcePrimes = new List<ADrawItems>(SourcePrimes);

            //Process: Find the bottom left origin point

            PointF oBottomLeftPt = SGFunctions.GetBottomLeftPoint(SourcePrimes, LineTolerance);
            //End Process

            //Process: Find the next prime to inspect by choosing the prime with the smallest CCW angle
            List<ADrawItems> oPrimesToConsider = new List<ADrawItems>();
            // Maps each candidate clone back to the position of its source, so the winner can be
            // bound to its source and marked as inspected.
            Dictionary<ADrawItems, int> oIndexBindings = new Dictionary<ADrawItems, int>();
            Dictionary<ADrawItems, bool> oReversedIndexBindings = new Dictionary<ADrawItems, bool>();

            int iPrimeIndex = -1;
            double dGreatestAngleFound = double.MinValue;
            ADrawItems oGreatestAnglePrime = null;

            int iSourcePrimeCount = 0;
            int iCurrentSourcePrimeIndex = 0;

            // Every prime touching the bottom-left point becomes a candidate, oriented to start
            // there: primes that start there are cloned and primes that end there are reversed.
            // Every source is counted here, and that count bounds the chaining loop below.
            foreach (ADrawItems oPrime in SourcePrimes)
            {
                bool bIsReversed = false;
                iSourcePrimeCount++;

                ADrawItems oPrimeToConsider = null;

                if (SGFunctions.ArePointsEqual(oBottomLeftPt, new PointF(oPrime.X1, oPrime.Y1), LineTolerance))
                {
                    oPrimeToConsider = SGFunctions.GetClonedPrime(oPrime);
                    bIsReversed = false;

                }
                else if (SGFunctions.ArePointsEqual(oBottomLeftPt, new PointF(oPrime.X2, oPrime.Y2), LineTolerance))
                {
                    oPrimeToConsider = SGFunctions.GetReversedPrime(oPrime);
                    bIsReversed = true;
                }

                if (oPrimeToConsider != null)
                {
                    oPrimesToConsider.Add(oPrimeToConsider);
                    oIndexBindings.Add(oPrimeToConsider, iCurrentSourcePrimeIndex);
                    oReversedIndexBindings.Add(oPrimeToConsider, bIsReversed);
                }

                iCurrentSourcePrimeIndex++;
            }

            foreach (ADrawItems oPrime in oPrimesToConsider)
            {

                // Each candidate's leaving direction is measured. A line uses its own vector. An
                // arc uses the chord from its start to the middle of its sweep, which is the
                // second of the three points GetArcVerticies returns for 2 faces.
                VectorComponent oVector = new VectorComponent();
                double dDirection = 0;
                bool bShouldModifyDirection = false;
                GenericPrimeType eType = GetPrimeType(oPrime);

                switch (eType)
                {
                    case GenericPrimeType.Line:

                        oVector = VectorComponent.GenerateFromDrawLine(oPrime as DrawLine);

                        break;
                    case GenericPrimeType.Arc:

                        PointF[] oVerticies = SGFunctions.GetArcVerticies(oPrime as DrawArc, 2);
                        oVector = VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oPrime), oVerticies[1]);

                        // An arc whose midpoint lies below its start has 2π taken off its
                        // direction. That ranks it at or below every unmodified candidate, so it
                        // wins only if nothing else rises or runs level.
                        if (oVerticies[1].Y < GetStartPoint(oPrime).Y - LineTolerance)
                        {
                            bShouldModifyDirection = true;
                        }

                        break;
                }

                dDirection = oVector.GetDirection();
                if (bShouldModifyDirection)
                {
                    dDirection -= 2 * Math.PI;
                }

                // A direction within AngleTolerance of 2π is snapped to 0, so a prime running
                // along the positive X axis scores as level rather than as the largest angle.
                if (Math.Abs(dDirection - (2 * Math.PI)) < AngleTolerance)
                {
                    dDirection = 0;
                }

                // The candidate with the largest direction wins. From the bottom-left point (0,0),
                // a line to (0,5) at π/2 beats a line to (5,0) at 0, so a rectangle's chain begins
                // up its left side.
                if (dDirection > dGreatestAngleFound)
                {
                    dGreatestAngleFound = dDirection;
                    oGreatestAnglePrime = oPrime;
                    iPrimeIndex = oIndexBindings[oPrime];
                }
            }
            //End Process

            if (oGreatestAnglePrime != null)
            {
                // If the source holds no line or arc, no prime touches the bottom-left point and
                // the result is empty.
                oSortedPrimes.Add(oGreatestAnglePrime);
                if (SortedToSourcePrimeBinding != null)
                {
                    SortedToSourcePrimeBinding.Add(oGreatestAnglePrime, oSourcePrimes[iPrimeIndex]);
                }

                if (ReversedPrimeBindings != null)
                {
                    ReversedPrimeBindings.Add(oGreatestAnglePrime, oReversedIndexBindings[oGreatestAnglePrime]);
                }
                
                // Inspected positions stop a source prime from being chained twice.
                List<int> oInspectedPrimes = new List<int>();
                oInspectedPrimes.Add(iPrimeIndex);

                ADrawItems oPreviousPrime = oGreatestAnglePrime;

                // There is one pass per remaining source prime. Each pass scans the uninspected
                // sources and takes the first whose start, or else whose end, lies within
                // LineTolerance of the previous end. A pass that finds nothing adds nothing, and
                // since the previous end is then unchanged, later passes find nothing either; a
                // gap in the outline therefore ends the chain early.
                for (int iCounter = 1; iCounter < iSourcePrimeCount; ++iCounter)
                {
                    //Process: add sorted prime to sorted list and pop off the processed prime
                    ADrawItems oNextPrime = null;

                    bool bIsReversed = false;

                    int iNextPrimeIndex = 0;

                    foreach (ADrawItems oPrime in SourcePrimes)
                    {
                        if (!oInspectedPrimes.Contains(iNextPrimeIndex))
                        {
                            if (SGFunctions.ArePointsEqual(new PointF(oPreviousPrime.X2, oPreviousPrime.Y2), new PointF(oPrime.X1, oPrime.Y1), LineTolerance))
                            {
                                oNextPrime = SGFunctions.GetClonedPrime(oPrime);
                                bIsReversed = false;
                                break;
                            }
                            else if (SGFunctions.ArePointsEqual(new PointF(oPreviousPrime.X2, oPreviousPrime.Y2), new PointF(oPrime.X2, oPrime.Y2), LineTolerance))
                            {
                                oNextPrime = SGFunctions.GetReversedPrime(oPrime);
                                bIsReversed = true;
                                break;
                            }
                        }

                        // The index advances only when no match breaks the loop, so after a break
                        // it holds the matched prime's position.
                        iNextPrimeIndex++;
                    }
                    //End Process

                    if (oNextPrime != null)
                    {
                        oSortedPrimes.Add(oNextPrime);
                        oInspectedPrimes.Add(iNextPrimeIndex);

                        if (SortedToSourcePrimeBinding != null)
                        {
                            SortedToSourcePrimeBinding.Add(oNextPrime, oSourcePrimes[iNextPrimeIndex]);
                        }

                        if (ReversedPrimeBindings != null)
                        {
                            ReversedPrimeBindings.Add(oNextPrime, bIsReversed);
                        }

                        oPreviousPrime = oNextPrime;
                    }
                }
            }

            //Only one prime? Special case, because the target prime must have a 0 degree start and end angle.
            if (oSortedPrimes.Count == 1)
            {
                // A lone arc is replaced by a full circle with angles 360 to 0 and HyperExtended
                // set, keeping its center, radius and line style.
                DrawArc oSingleArc = oSortedPrimes[0] as DrawArc;
                if (oSingleArc != null)
                {
                    oSortedPrimes[0] = DrawArc.GenerateFromAbsoluteStartEndAngles(oSingleArc.CenterX, oSingleArc.CenterY, oSingleArc.Radius, 360, 0, true, oSingleArc.LineWidth, oSingleArc.LineColor, oSingleArc.LineStyle);
                }
            }

            return oSortedPrimes.ToArray();
        }

        /// <summary>
        /// Removes duplicates and joins continuing pieces. For each prime not yet locked, every
        /// other prime equal to it within tolerance is locked and dropped. Collinear lines or
        /// co-circular arcs that continue it are then merged in and locked, each merge being built
        /// from the source prime's own ends and the test prime's far end. Locked primes are skipped
        /// when their turn comes, and the output follows the order of the sources.
        /// </summary>
        public static ADrawItems[] GetSimplifiedPrimes(IEnumerable<ADrawItems> SourcePrimes, double LineTolerance, double AngleTolerance)
        {
            List<ADrawItems> oSimplifiedPrimes = new List<ADrawItems>();
            List<ADrawItems> oLockedPrimes = new List<ADrawItems>();

            foreach (ADrawItems oSourcePrime in SourcePrimes)
            {
                if (!oLockedPrimes.Contains(oSourcePrime))
                {
                    foreach (ADrawItems oTestPrime in SourcePrimes)
                    {
                        if (!Object.ReferenceEquals(oTestPrime, oSourcePrime))
                        {
                            if (!oLockedPrimes.Contains(oTestPrime))
                            {
                                if (SGFunctions.ArePrimesEqual(oSourcePrime, oTestPrime, LineTolerance, AngleTolerance))
                                {
                                    oLockedPrimes.Add(oTestPrime);
                                }
                            }
                        }
                    }

                    ADrawItems oNewPrime = SGFunctions.GetClonedPrime(oSourcePrime);

                    switch (SGFunctions.GetPrimeType(oSourcePrime))
                    {
                        case GenericPrimeType.Line:

                            foreach (ADrawItems oTestPrime in SourcePrimes)
                            {
                                if (!Object.ReferenceEquals(oTestPrime, oSourcePrime))
                                {
                                    if (!oLockedPrimes.Contains(oTestPrime))
                                    {
                                        // Two lines merge only if their directions match within
                                        // AngleTolerance, after snapping 2π to 0, and one line's
                                        // end meets the other's start. Lines running in opposite
                                        // directions never merge.
                                        if (SGFunctions.GetPrimeType(oTestPrime) == GenericPrimeType.Line)
                                        {

                                            VectorComponent oVecOne = VectorComponent.GenerateFromDrawLine(oSourcePrime as DrawLine);
                                            VectorComponent oVecTwo = VectorComponent.GenerateFromDrawLine(oTestPrime as DrawLine);

                                            double dDicOne = oVecOne.GetDirection();
                                            double dDicTwo = oVecTwo.GetDirection();

                                            if (Math.Abs(dDicOne - (2 * Math.PI)) < AngleTolerance)
                                            {
                                                dDicOne = 0;
                                            }

                                            if (Math.Abs(dDicTwo - (2 * Math.PI)) < AngleTolerance)
                                            {
                                                dDicTwo = 0;
                                            }

                                            if (Math.Abs(dDicOne - dDicTwo) < AngleTolerance)
                                            {
                                                if (ArePointsEqual(GetEndPoint(oSourcePrime), GetStartPoint(oTestPrime), LineTolerance))
                                                {
                                                    // The source continues into the test, so the merged
                                                    // line runs from the source start to the test end.
                                                    // For example, (0,0)-(2,0) and (2,0)-(5,0) become
                                                    // (0,0)-(5,0), with the source's width, color and
                                                    // style.
                                                    oNewPrime = new DrawLine(oSourcePrime.X1, oSourcePrime.Y1, oTestPrime.X2, oTestPrime.Y2, (oSourcePrime as DrawLine).LineWidth, (oSourcePrime as DrawLine).LineColor, (oSourcePrime as DrawLine).LineStyle);
                                                    oLockedPrimes.Add(oTestPrime);
                                                }
                                                else if (ArePointsEqual(GetEndPoint(oTestPrime), GetStartPoint(oSourcePrime), LineTolerance))
                                                {
                                                    // The test leads into the source, so the merged line
                                                    // runs from the test start to the source end.
                                                    oNewPrime = new DrawLine(oTestPrime.X1, oTestPrime.Y1, oSourcePrime.X2, oSourcePrime.Y2, (oSourcePrime as DrawLine).LineWidth, (oSourcePrime as DrawLine).LineColor, (oSourcePrime as DrawLine).LineStyle);
                                                    oLockedPrimes.Add(oTestPrime);
                                                }
                                            } 

                                        }
                                    }
                                }
                            }

                            break;

                        case GenericPrimeType.Arc:

                            foreach (ADrawItems oTestPrime in SourcePrimes)
                            {
                                if (!Object.ReferenceEquals(oTestPrime, oSourcePrime))
                                {
                                    if (!oLockedPrimes.Contains(oTestPrime))
                                    {
                                        if (SGFunctions.GetPrimeType(oTestPrime) == GenericPrimeType.Arc)
                                        {
                                            // Arcs merge only when they share center and radius
                                            // within LineTolerance and have the same sweep sign.
                                            // Their angles are compared in radians.
                                            if (SGFunctions.ArePointsEqual(GetBrabeRen(oSourcePrime as DrawArc), GetBrabeRen(oTestPrime as DrawArc), LineTolerance))
                                            {
                                                if (Math.Abs((oSourcePrime as DrawArc).Radius - (oTestPrime as DrawArc).Radius) < LineTolerance)
                                                {
                                                    if ((GetSweepAngle(oSourcePrime as DrawArc) > 0) == (GetSweepAngle(oTestPrime as DrawArc) > 0))
                                                    {
                                                        double dSourceStartRadian = GetRadianFromDecimal((oSourcePrime as DrawArc).StartAngleRaw);
                                                        double dSourceEndRadian = GetRadianFromDecimal((oSourcePrime as DrawArc).EndAngleRaw);

                                                        double dTestStartRadian = GetRadianFromDecimal((oTestPrime as DrawArc).StartAngleRaw);
                                                        double dTestEndRadian = GetRadianFromDecimal((oTestPrime as DrawArc).EndAngleRaw);


                                                        // If the source ends where the test starts, the
                                                        // result spans from the source start to the test
                                                        // end. Arcs of radius 3 about the origin from 0° to
                                                        // 90° and from 90° to 180° become one arc from 0° to
                                                        // 180°. When the test ends where the source starts,
                                                        // the test's start is used instead.
                                                        if (Math.Abs(dSourceEndRadian - dTestStartRadian) < AngleTolerance)
                                                        {
                                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles((oSourcePrime as DrawArc).CenterX, (oSourcePrime as DrawArc).CenterY, (oSourcePrime as DrawArc).Radius, (float)GetDecimalFromRadian(dSourceStartRadian), (float)GetDecimalFromRadian(dTestEndRadian), (oSourcePrime as DrawArc).HyperExtended, (oSourcePrime as DrawArc).LineWidth, (oSourcePrime as DrawArc).LineColor, (oSourcePrime as DrawArc).LineStyle);
                                                            oLockedPrimes.Add(oTestPrime);
                                                        }
                                                        else if (Math.Abs(dTestEndRadian - dSourceStartRadian) < AngleTolerance)
                                                        {
                                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles((oSourcePrime as DrawArc).CenterX, (oSourcePrime as DrawArc).CenterY, (oSourcePrime as DrawArc).Radius, (float)GetDecimalFromRadian(dTestStartRadian), (float)GetDecimalFromRadian(dSourceEndRadian), (oSourcePrime as DrawArc).HyperExtended, (oSourcePrime as DrawArc).LineWidth, (oSourcePrime as DrawArc).LineColor, (oSourcePrime as DrawArc).LineStyle);
                                                            oLockedPrimes.Add(oTestPrime);
                                                        }


                                                        // These checks catch a meeting that is one turn
                                                        // apart: a source ending at 0° joins a test starting
                                                        // at 360°. The far end, taken from the arc numbered
                                                        // a turn higher, is shifted down by 360°.
                                                        if (Math.Abs(dSourceEndRadian - (dTestStartRadian - (2 * Math.PI))) < AngleTolerance)
                                                        {
                                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles((oSourcePrime as DrawArc).CenterX, (oSourcePrime as DrawArc).CenterY, (oSourcePrime as DrawArc).Radius, (float)GetDecimalFromRadian(dSourceStartRadian), (float)GetDecimalFromRadian(dTestEndRadian - (2 * Math.PI)), (oSourcePrime as DrawArc).HyperExtended, (oSourcePrime as DrawArc).LineWidth, (oSourcePrime as DrawArc).LineColor, (oSourcePrime as DrawArc).LineStyle);
                                                            oLockedPrimes.Add(oTestPrime);
                                                        }
                                                        else if (Math.Abs(dTestEndRadian - (dSourceStartRadian - (2 * Math.PI))) < AngleTolerance)
                                                        {
                                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles((oSourcePrime as DrawArc).CenterX, (oSourcePrime as DrawArc).CenterY, (oSourcePrime as DrawArc).Radius, (float)GetDecimalFromRadian(dTestStartRadian), (float)GetDecimalFromRadian(dSourceEndRadian - (2 * Math.PI)), (oSourcePrime as DrawArc).HyperExtended, (oSourcePrime as DrawArc).LineWidth, (oSourcePrime as DrawArc).LineColor, (oSourcePrime as DrawArc).LineStyle);
                                                            oLockedPrimes.Add(oTestPrime);
                                                        }


                                                    }
                                                }  
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                    }
                    
                    oSimplifiedPrimes.Add(oNewPrime);
                }
            }

            return oSimplifiedPrimes.ToArray();
        }

        /// <summary>
        /// Moves a chained outline sideways by OffsetAmount and trims the moved pieces so they meet
        /// again. Each line is shifted along its direction minus π/2 and stretched 1000 units each
        /// way. Each arc becomes a full circle with a changed radius. Every piece is then cut where
        /// it crosses its previous and next list neighbours, wrapping at the ends, so the input
        /// must already be chained as GetSortedPrimes returns it.
        /// </summary>
        public static ADrawItems[] GetOffsettedPrimes(IEnumerable<ADrawItems> SourcePrimes, double OffsetAmount, double LineTolerance, double AngleTolerance, Dictionary<ADrawItems, ADrawItems> OffsetedToOriginalPrimeBinding, List<PointF> FoundIntersectionPoints)
        {
            List<ADrawItems> oResultPrimes = new List<ADrawItems>();
            List<ADrawItems> oOffsettedPrimes = new List<ADrawItems>();
            Dictionary<ADrawItems, ADrawItems> oOffsetBindings = new Dictionary<ADrawItems, ADrawItems>();
            Dictionary<ADrawItems, PointF> oOffsetBrabeRenBindings = new Dictionary<ADrawItems, PointF>();
            Dictionary<ADrawItems, double> oStartAngleDictionary = new Dictionary<ADrawItems, double>();
            Dictionary<ADrawItems, double> oEndAngleDictionary = new Dictionary<ADrawItems, double>();

            bool bOffset = true;

            // A zero offset skips all geometry and returns clones of the input, with no bindings
            // or crossings recorded.
            if (OffsetAmount == 0)
            {
                bOffset = false;
            }

            if (bOffset)
            {
                foreach (ADrawItems oPrime in SourcePrimes)
                {
                    ADrawItems oOffsettedPrime = null;
                    PointF oIntersectionPoint = new PointF();

                    switch (GetPrimeType(oPrime))
                    {
                        case GenericPrimeType.Line:

                            // Working on a clone leaves the source line untouched; this copy is
                            // shifted and stretched below.
                            DrawLine oLine = GetClonedPrime(oPrime) as DrawLine;
                            VectorComponent oVS = VectorComponent.GenerateFromDrawLine(oLine);
                            VectorComponent oVL = VectorComponent.GenerateFromDrawLine(oLine);
                            VectorComponent oVC = new VectorComponent();

                            // The shift vector has length OffsetAmount at the line's direction
                            // minus π/2. For (0,0)-(10,0) with offset 1 it is (0,−1), giving
                            // (0,−1)-(10,−1). Both ends are then pushed 1000 units outward along
                            // the line, to (−1000,−1) and (1010,−1), so the stretched line reaches
                            // its neighbours in the trimming pass.
                            oVS = VectorComponent.GenerateFromMagnitudeDirection(OffsetAmount, oVS.GetDirection() - (Math.PI / 2));
                            PointF oNewStart = oVS.GetTerminusPoint(GetStartPoint(oLine));
                            PointF oNewEnd = oVS.GetTerminusPoint(GetEndPoint(oLine));

                            oVL = VectorComponent.GenerateFromMagnitudeDirection(1000, oVL.GetDirection());
                            oNewEnd = oVL.GetTerminusPoint(oNewEnd);

                            oVL = VectorComponent.GenerateFromMagnitudeDirection(1000, oVL.GetDirection() + Math.PI);
                            oNewStart = oVL.GetTerminusPoint(oNewStart);

                            oLine.X1 = oNewStart.X;
                            oLine.Y1 = oNewStart.Y;

                            oLine.X2 = oNewEnd.X;
                            oLine.Y2 = oNewEnd.Y;

                            oOffsettedPrime = GetClonedPrime(oLine);

                            oVC = VectorComponent.GenerateFromDrawLine(oLine);
                            oVC = VectorComponent.GenerateFromMagnitudeDirection(oVC.GetMagnitude() / 2, oVC.GetDirection());
                            oIntersectionPoint = oVC.GetTerminusPoint(oNewStart);

                            break;
                        case GenericPrimeType.Arc:

                            DrawArc oArc = GetClonedPrime(oPrime) as DrawArc;
                            
                            // Positive-sweep arcs grow by the offset and negative-sweep arcs
                            // shrink by it, so radius 5 with offset 1 becomes 6 or 4 respectively.
                            if (GetSweepAngle(oArc) > 0)
                            {
                                oArc = SGFunctions.GetModifiedRadiusArcClone(oArc, (float)(oArc.Radius + OffsetAmount));
                            }
                            else
                            {
                                oArc = SGFunctions.GetModifiedRadiusArcClone(oArc, (float)(oArc.Radius - OffsetAmount));
                            }

                            oStartAngleDictionary.Add(oArc, GetRadianFromDecimal(oArc.StartAngleRaw));
                            oEndAngleDictionary.Add(oArc, GetRadianFromDecimal(oArc.EndAngleRaw));

                            oVC = VectorComponent.GenerateFromMagnitudeDirection(oArc.Radius, GetRadianFromDecimal(oArc.StartAngleRaw) + GetRadianFromDecimal(GetSweepAngle(oArc)) / 2);
                            oIntersectionPoint = oVC.GetTerminusPoint(new PointF(oArc.CenterX, oArc.CenterY));

                            // The offset arc is opened to a full 0° to 360° circle without
                            // HyperExtended, so it can meet its neighbours anywhere. Its real span
                            // is rebuilt in the trimming pass from the source arc's angles and the
                            // crossings found.
                            oArc.StartAngleRaw = 0;
                            oArc.EndAngleRaw = 360;
                            

                            oOffsettedPrime = GetClonedPrime(oArc);
                            (oOffsettedPrime as DrawArc).HyperExtended = false;

                            break;
                    }

                    if (oOffsettedPrime != null)
                    {
                        oOffsettedPrimes.Add(oOffsettedPrime);

                        // Each offset piece is bound to its source, so later steps can read the
                        // source's style, direction, sweep and angles.
                        oOffsetBindings.Add(oOffsettedPrime, oPrime);

                        oOffsetBrabeRenBindings.Add(oOffsettedPrime, oIntersectionPoint);
                    }
                }

                // With three or more pieces, adjacent arcs whose offset circles no longer touch
                // get a bridging arc between them.
                if (oOffsettedPrimes.Count > 2)
                {
                    Dictionary<int, ADrawItems> oPrimesToAdd = new Dictionary<int, ADrawItems>();

                    foreach (ADrawItems oOffsettedPrime in oOffsettedPrimes)
                    {
                        ADrawItems oNewPrime = null;
                        
                        // The predecessor is the previous list entry, wrapping from the first
                        // entry to the last.
                        if (oOffsettedPrimes.IndexOf(oOffsettedPrime) == oOffsettedPrimes.Count - 1)
                        {
                            oNewPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) - 1];
                        }
                        else if (oOffsettedPrimes.IndexOf(oOffsettedPrime) == 0)
                        {
                            oNewPrime = oOffsettedPrimes[oOffsettedPrimes.Count - 1];
                        }
                        else
                        {
                            oNewPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) - 1];
                        }

                        if (GetPrimeType(oOffsettedPrime) == GenericPrimeType.Arc)
                        {
                            if (GetPrimeType(oNewPrime) == GenericPrimeType.Arc)
                            {
                                DrawArc oBasePrimeArc = oOffsettedPrime as DrawArc;
                                DrawArc oNewPrimeArc = oNewPrime as DrawArc;

                                // This vector runs from the previous arc's center to the current
                                // arc's center, and its length is the center distance that is
                                // compared with the radii.
                                VectorComponent oVec = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oNewPrimeArc), GetBrabeRen(oBasePrimeArc));

                                // If the centers are farther apart than the two radii plus
                                // LineTolerance, a circle with radius half the gap is centered in
                                // the gap, on the line between the centers. Centers 20 apart with
                                // radii 6 and 8 leave a gap of 6, so the bridge has radius 3 and
                                // sits 6 + 3 = 9 from the previous arc's center. Its angles are
                                // the current source arc's start and the previous source arc's
                                // end.
                                if (oVec.GetMagnitude() > oBasePrimeArc.Radius + oNewPrimeArc.Radius + LineTolerance)
                                {
                                    PointF oBrabeRen = VectorComponent.GenerateFromMagnitudeDirection(oNewPrimeArc.Radius + ((oVec.GetMagnitude() - (oBasePrimeArc.Radius + oNewPrimeArc.Radius)) / 2), oVec.GetDirection()).GetTerminusPoint(GetBrabeRen(oNewPrimeArc));
                                    DrawArc oClosingArc = DrawArc.GenerateFromAbsoluteStartEndAngles(oBrabeRen.X, oBrabeRen.Y, Convert.ToSingle((oVec.GetMagnitude() - (oBasePrimeArc.Radius + oNewPrimeArc.Radius)) / 2), (oOffsetBindings[oBasePrimeArc] as DrawArc).StartAngleRaw, (oOffsetBindings[oNewPrimeArc] as DrawArc).EndAngleRaw, false, oBasePrimeArc.LineWidth, oBasePrimeArc.LineColor, oBasePrimeArc.LineStyle);
                                
                                    // Keys are current positions, so the bridge is inserted before
                                    // the current piece, between it and its predecessor.
                                    oPrimesToAdd.Add(oOffsettedPrimes.IndexOf(oOffsettedPrime), oClosingArc);

                                    // A bridge maps to itself because it has no source prime.
                                    oOffsetBindings.Add(oClosingArc, oClosingArc);
                                }
                            }
                        }
                    }

                    // Each earlier insertion shifts later positions up by one, so the running
                    // count is added to each key: bridges for positions 2 and 5 go in at 2 and 6.
                    int iAddCount = 0;

                    foreach (KeyValuePair<int, ADrawItems> oPair in oPrimesToAdd)
                    {
                        oOffsettedPrimes.Insert(oPair.Key + iAddCount, oPair.Value);
                        iAddCount++;
                    }
                }

                // Trimming pass: every piece is intersected with its previous and next neighbours,
                // wrapping at both ends, and rebuilt between the crossings chosen on each side.
                if (oOffsettedPrimes.Count > 2)
                {
                    foreach (ADrawItems oOffsettedPrime in oOffsettedPrimes)
                    {
                        ADrawItems oNewPrime = null;

                        ADrawItems oPreviousPrime = null;
                        ADrawItems oNextPrime = null;

                        if (oOffsettedPrimes.IndexOf(oOffsettedPrime) == oOffsettedPrimes.Count - 1)
                        {
                            oPreviousPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) - 1];
                            oNextPrime = oOffsettedPrimes[0];
                        }
                        else if (oOffsettedPrimes.IndexOf(oOffsettedPrime) == 0)
                        {
                            oPreviousPrime = oOffsettedPrimes[oOffsettedPrimes.Count - 1];
                            oNextPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) + 1];
                        }
                        else
                        {
                            oPreviousPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) - 1];
                            oNextPrime = oOffsettedPrimes[oOffsettedPrimes.IndexOf(oOffsettedPrime) + 1];
                        }

                        // Crossings are computed with the stretched lines and full circles, so
                        // they can lie beyond the source pieces' ends.
                        PointF[] oPointsOfIntersection = CalculateIntersectionPoints(oOffsettedPrime, oPreviousPrime, LineTolerance, AngleTolerance);
                        PointF[] oNextPointsOfIntersection = CalculateIntersectionPoints(oOffsettedPrime, oNextPrime, LineTolerance, AngleTolerance);

                        // Raw crossings from both sides are reported before any selection, so this
                        // list can hold duplicates and points that are never chosen.
                        if (FoundIntersectionPoints != null)
                        {
                            FoundIntersectionPoints.AddRange(oPointsOfIntersection);
                            FoundIntersectionPoints.AddRange(oNextPointsOfIntersection);
                        }

                        // A piece without crossings on both sides produces no result prime. For
                        // example, neighbouring parallel lines yield no crossing and drop out.
                        if ((oPointsOfIntersection.Length != 0) && (oNextPointsOfIntersection.Length != 0))
                        {
                            switch (GetPrimeType(oOffsettedPrime))
                            {
                                case GenericPrimeType.Line:

                                    // Style, direction and the neighbouring arcs' sweeps are read
                                    // from the source primes through the bindings, not from the
                                    // stretched lines or full circles.
                                    DrawLine oTargetLine = oOffsetBindings[oOffsettedPrime] as DrawLine;

                                    double iShortestLengthOne = Double.MaxValue;
                                    double iShortestLengthTwo = Double.MaxValue;

                                    PointF oBestCandidateForStart = PointF.Empty;
                                    PointF oBestCandidateForEnd = PointF.Empty;

                                    // When the previous piece is an arc, the crossings with this
                                    // line are normalised against the source arc's start
                                    // direction. The 2π shift goes one way or the other depending
                                    // on HyperExtended. The smallest direction is kept for a
                                    // positive sweep and the largest for a negative sweep.
                                    if (GetPrimeType(oPreviousPrime) == GenericPrimeType.Arc)
                                    {
                                        PointF oTempBestCandidate = PointF.Empty;

                                        // The neighbour's source arc is used rather than its
                                        // full-circle offset, so its real angles and sweep drive
                                        // the choice.
                                        DrawArc oArc = oOffsetBindings[oPreviousPrime] as DrawArc;

                                        VectorComponent lvec = VectorComponent.GenerateFromDrawLine(oTargetLine);

                                        VectorComponent avec = VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oArc), GetEndPoint(oArc));

                                        double dLineDirection = lvec.GetDirection();
                                        double dArcDirection = avec.GetDirection();

                                        if (Math.Abs(dLineDirection - (2 * Math.PI)) < AngleTolerance)
                                        {
                                            dLineDirection = 0;
                                        }
                                        if (Math.Abs(dArcDirection - (2 * Math.PI)) < AngleTolerance)
                                        {
                                            dArcDirection = 0;
                                        }

                                        //extend end, closest intersection AND hyper increasing start, first intersection going CCW
                                        if ((Math.Abs(dLineDirection - dArcDirection) < AngleTolerance) ||
                                            (Math.Abs(dLineDirection + Math.PI - dArcDirection) < AngleTolerance) ||
                                            (Math.Abs(dLineDirection - Math.PI - dArcDirection) < AngleTolerance))
                                        {
                                            // When the line and the arc's chord are parallel or
                                            // opposite, the candidate list is not narrowed, and
                                            // the midpoint rule below makes the choice.
                                            double dClosestDistance = Double.MinValue;
                                            
                                            foreach (PointF oPoint in oPointsOfIntersection)
                                            {
                                                VectorComponent ovec = VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oOffsettedPrime), oPoint);

                                                if (ovec.GetMagnitude() > dClosestDistance)
                                                {
                                                    dClosestDistance = ovec.GetMagnitude();
                                                    oBestCandidateForStart = oPoint;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Start and end directions of the source arc about its
                                            // center, each from 0 to 2π as GetVectorArcTan returns
                                            // them.
                                            VectorComponent ostart = VectorComponent.GenerateFromMagnitudeDirection(oArc.Radius, GetRadianFromDecimal(oArc.StartAngleRaw));
                                            VectorComponent oend = VectorComponent.GenerateFromMagnitudeDirection(oArc.Radius, GetRadianFromDecimal(oArc.EndAngleRaw));

                                            double dStartDirection = ostart.GetDirection();
                                            double dEndDiection = oend.GetDirection();

                                            if (GetSweepAngle(oArc) > 0)
                                            {
                                                double dPointDirection = Double.MaxValue;
                                                
                                                foreach (PointF oPoint in oPointsOfIntersection)
                                                {
                                                    double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oArc), oPoint).GetDirection();
               
                                                    if (IsArcHyperExtended(oArc))
                                                    {
                                                        if (dDirection > dStartDirection - AngleTolerance)
                                                        {
                                                            dDirection -= (2 * Math.PI);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dDirection < dStartDirection - AngleTolerance)
                                                        {
                                                            dDirection += (2 * Math.PI);
                                                        }
                                                    }

                                                    if (dDirection < dPointDirection)
                                                    {
                                                        dPointDirection = dDirection;
                                                        oTempBestCandidate = oPoint;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                double dPointDirection = Double.MinValue;
                                                
                                                foreach (PointF oPoint in oPointsOfIntersection)
                                                {
                                                    double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oArc), oPoint).GetDirection();
                                               
                                                    if (IsArcHyperExtended(oArc))
                                                    {
                                                        if (dDirection < dStartDirection - AngleTolerance)
                                                        {
                                                            dDirection += (2 * Math.PI);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dDirection > dStartDirection - AngleTolerance)
                                                        {
                                                            dDirection -= (2 * Math.PI);
                                                        }
                                                    }

                                                    if (dDirection > dPointDirection)
                                                    {
                                                        dPointDirection = dDirection;
                                                        oTempBestCandidate = oPoint;
                                                    }
                                                }
                                            }

                                        }

                                        // PointF.Empty marks that no candidate was chosen.
                                        // Otherwise the list is cut to that single point.
                                        if (oTempBestCandidate != PointF.Empty)
                                        {
                                            oPointsOfIntersection = new PointF[1];
                                            oPointsOfIntersection[0] = oTempBestCandidate;
                                        }

                                    }

                                    // Mirrors the block above for the next piece. Crossings are
                                    // normalised against the arc's end direction, keeping the
                                    // largest for a positive sweep and the smallest for a negative
                                    // sweep. For a parallel chord, the crossing nearest the line's
                                    // start is kept.
                                    if (GetPrimeType(oNextPrime) == GenericPrimeType.Arc)
                                    {
                                        PointF oTempBestCandidate = PointF.Empty;

                                        DrawArc oArc = oOffsetBindings[oNextPrime] as DrawArc;

                                        VectorComponent lvec = VectorComponent.GenerateFromDrawLine(oTargetLine);

                                        VectorComponent avec = VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oArc), GetEndPoint(oArc));

                                        double dLineDirection = lvec.GetDirection();
                                        double dArcDirection = avec.GetDirection();

                                        if (Math.Abs(dLineDirection - (2 * Math.PI)) < AngleTolerance)
                                        {
                                            dLineDirection = 0;
                                        }
                                        if (Math.Abs(dArcDirection - (2 * Math.PI)) < AngleTolerance)
                                        {
                                            dArcDirection = 0;
                                        }

                                        //extend end, closest intersection AND hyper increasing start, first intersection going CCW
                                        if ((Math.Abs(dLineDirection - dArcDirection) < AngleTolerance) ||
                                            (Math.Abs(dLineDirection + Math.PI - dArcDirection) < AngleTolerance) ||
                                            (Math.Abs(dLineDirection - Math.PI - dArcDirection) < AngleTolerance))
                                        {
                                            double dClosestDistance = Double.MaxValue;

                                            foreach (PointF oPoint in oNextPointsOfIntersection)
                                            {
                                                VectorComponent ovec = VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oOffsettedPrime), oPoint);

                                                if (ovec.GetMagnitude() < dClosestDistance)
                                                {
                                                    dClosestDistance = ovec.GetMagnitude();
                                                    oTempBestCandidate = oPoint;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            VectorComponent ostart = VectorComponent.GenerateFromMagnitudeDirection(oArc.Radius, GetRadianFromDecimal(oArc.StartAngleRaw));
                                            VectorComponent oend = VectorComponent.GenerateFromMagnitudeDirection(oArc.Radius, GetRadianFromDecimal(oArc.EndAngleRaw));

                                            double dStartDirection = ostart.GetDirection();
                                            double dEndDiection = oend.GetDirection();

                                            if (GetSweepAngle(oArc) > 0)
                                            {
                                                double dPointDirection = Double.MinValue;

                                                foreach (PointF oPoint in oNextPointsOfIntersection)
                                                {
                                                    double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oArc), oPoint).GetDirection();

                                                    if (IsArcHyperExtended(oArc))
                                                    {
                                                        if (dDirection < dEndDiection + AngleTolerance)
                                                        {
                                                            dDirection += (2 * Math.PI);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dDirection > dEndDiection + AngleTolerance)
                                                        {
                                                            dDirection -= (2 * Math.PI);
                                                        }
                                                    }


                                                    if (dDirection > dPointDirection)
                                                    {
                                                        dPointDirection = dDirection;
                                                        oTempBestCandidate = oPoint;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                double dPointDirection = Double.MaxValue;
                                                
                                                foreach (PointF oPoint in oNextPointsOfIntersection)
                                                {
                                                    double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oArc), oPoint).GetDirection();
                                                    
                                                    if (IsArcHyperExtended(oArc))
                                                    {
                                                        if (dDirection > dEndDiection + AngleTolerance)
                                                        {
                                                            dDirection -= (2 * Math.PI);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dDirection < dEndDiection + AngleTolerance)
                                                        {
                                                            dDirection += (2 * Math.PI);
                                                        }
                                                    }


                                                    if (dDirection < dPointDirection)
                                                    {
                                                        dPointDirection = dDirection;
                                                        oTempBestCandidate = oPoint;
                                                    }
                                                }
                                            }

                                        }

                                        if (oTempBestCandidate != PointF.Empty)
                                        {
                                            oNextPointsOfIntersection = new PointF[1];
                                            oNextPointsOfIntersection[0] = oTempBestCandidate;
                                        }
                                    }

                                    // Among the remaining candidates, the crossing nearest the
                                    // stretched line's midpoint becomes the start. The stretch was
                                    // 1000 units at both ends, so that midpoint is the source
                                    // line's shifted midpoint, and crossings far out along the
                                    // stretch lose. When an arc rule has left one candidate, that
                                    // candidate is used.
                                    foreach (PointF oPoint in oPointsOfIntersection)
                                    {
                                        VectorComponent vMidVec = VectorComponent.GenerateFromStartPointEndPoint(GetMidPoint(oOffsettedPrime), oPoint);
                                        if (vMidVec.GetMagnitude() < iShortestLengthOne)
                                        {
                                            oBestCandidateForStart = oPoint;
                                            iShortestLengthOne = vMidVec.GetMagnitude();
                                        }
                                    }

                                    foreach (PointF oPoint in oNextPointsOfIntersection)
                                    {
                                        VectorComponent vMidVec = VectorComponent.GenerateFromStartPointEndPoint(GetMidPoint(oOffsettedPrime), oPoint);
                                        if (vMidVec.GetMagnitude() < iShortestLengthTwo)
                                        {
                                            oBestCandidateForEnd = oPoint;
                                            iShortestLengthTwo = vMidVec.GetMagnitude();
                                        }
                                    }


                                    // The new line keeps the source's width, color and style. If
                                    // either end stayed at PointF.Empty, no line is made.
                                    if ((oBestCandidateForStart != PointF.Empty) && (oBestCandidateForEnd != PointF.Empty))
                                    {
                                        oNewPrime = new DrawLine(oBestCandidateForStart.X, oBestCandidateForStart.Y, oBestCandidateForEnd.X, oBestCandidateForEnd.Y, oTargetLine.LineWidth, oTargetLine.LineColor, oTargetLine.LineStyle);
                                    }

                                    break;
                                case GenericPrimeType.Arc:

                                    // For an arc piece, the new angles are read from crossings
                                    // around the source arc's center, which the offset circle
                                    // shares, and the offset circle's radius is kept.
                                    DrawArc oTargetArc = oOffsetBindings[oOffsettedPrime] as DrawArc;
                                    DrawArc oOffsettedArc = oOffsettedPrime as DrawArc;

                                    // The start and end directions of the source arc, from 0 to
                                    // 2π, anchor the normalisation of the candidate angles.
                                    VectorComponent ostart2 = VectorComponent.GenerateFromMagnitudeDirection(oTargetArc.Radius, GetRadianFromDecimal(oTargetArc.StartAngleRaw));
                                    VectorComponent oend2 = VectorComponent.GenerateFromMagnitudeDirection(oTargetArc.Radius, GetRadianFromDecimal(oTargetArc.EndAngleRaw));

                                    double dStartDirection2 = ostart2.GetDirection();
                                    double dEndDiection2 = oend2.GetDirection();

                                    if (GetSweepAngle(oTargetArc) > 0)
                                    {
                                        
                                        // For a positive sweep, the end choice is reversed when
                                        // the next source piece is an arc with negative sweep, so
                                        // the largest normalised angle is taken instead of the
                                        // smallest.
                                        bool bStartDistanceReverse = false;
                                        bool bEndDistanceReverse = false;

                                        if (GetPrimeType(oOffsetBindings[oNextPrime]) == GenericPrimeType.Arc)
                                        {
                                            if (GetSweepAngle(oOffsetBindings[oNextPrime] as DrawArc) < 0)
                                            {
                                                bEndDistanceReverse = true;
                                            }
                                        }

                                        double dStartClosestDistance;

                                        if (bStartDistanceReverse)
                                        {
                                            dStartClosestDistance = Double.MaxValue;
                                        }
                                        else
                                        {
                                            dStartClosestDistance = Double.MinValue;
                                        }


                                        double dEndClosestDistance;

                                        if (bEndDistanceReverse)
                                        {
                                            dEndClosestDistance = Double.MinValue;
                                        }
                                        else
                                        {
                                            dEndClosestDistance = Double.MaxValue;
                                        }
                                        
                                        
                                        // Start candidates, which are the crossings with the
                                        // previous piece, are normalised against the source end
                                        // direction, and the largest is kept as the new start
                                        // angle in radians.
                                        foreach (PointF oPoint in oPointsOfIntersection)
                                        {
                                            double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oTargetArc), oPoint).GetDirection();

                                            if (IsArcHyperExtended(oTargetArc))
                                            {
                                                if (dDirection < dEndDiection2 + AngleTolerance)
                                                {
                                                    dDirection += (2 * Math.PI);
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection > dEndDiection2 + AngleTolerance)
                                                {
                                                    dDirection -= (2 * Math.PI);
                                                }
                                            }

                                            if (bStartDistanceReverse)
                                            {
                                                if (dDirection < dStartClosestDistance)
                                                {
                                                    dStartClosestDistance = dDirection;
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection > dStartClosestDistance)
                                                {
                                                    dStartClosestDistance = dDirection;
                                                }
                                            }
                                        }

                                        // End candidates, which are the crossings with the next
                                        // piece, are normalised against the source start
                                        // direction. The smallest is kept, or the largest when the
                                        // end choice is reversed.
                                        foreach (PointF oPoint in oNextPointsOfIntersection)
                                        {
                                            double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oTargetArc), oPoint).GetDirection();

                                            if (IsArcHyperExtended(oTargetArc))
                                            {
                                                if (dDirection > dStartDirection2 - AngleTolerance)
                                                {
                                                    dDirection -= (2 * Math.PI);
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection < dStartDirection2 - AngleTolerance)
                                                {
                                                    dDirection += (2 * Math.PI);
                                                }
                                            }

                                            if (bEndDistanceReverse)
                                            {
                                                if (dDirection > dEndClosestDistance)
                                                {
                                                    dEndClosestDistance = dDirection;
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection < dEndClosestDistance)
                                                {
                                                    dEndClosestDistance = dDirection;
                                                }
                                            }
                                        }

                                        // Sentinels still at Double.MinValue or Double.MaxValue
                                        // mean no candidate was seen, and then no arc is produced.
                                        // Otherwise the radians are turned back into degrees for
                                        // the new arc, which keeps the source's HyperExtended
                                        // flag.
                                        if ((dStartClosestDistance > Double.MinValue) && (dStartClosestDistance < Double.MaxValue) && (dEndClosestDistance > Double.MinValue) && (dEndClosestDistance < Double.MaxValue))
                                        {
                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles(oOffsettedArc.CenterX, oOffsettedArc.CenterY, oOffsettedArc.Radius, (float)GetDecimalFromRadian(dStartClosestDistance), (float)GetDecimalFromRadian(dEndClosestDistance), oTargetArc.HyperExtended, oOffsettedArc.LineWidth, oOffsettedArc.LineColor, oOffsettedArc.LineStyle);
                                            (oNewPrime as DrawArc).HyperExtended = oTargetArc.HyperExtended;
                                        }
                                    }
                                    else
                                    {
                                        // For a negative sweep, after normalising, the start is
                                        // the candidate angle closest to the source start angle
                                        // and the end is the one closest to the source end angle.
                                        double dStartClosestDistance = Double.MaxValue;
                                        double dEndClosestDistance = Double.MinValue;

                                        double dShortestLength = Double.MaxValue;

                                        // Source start and end angles in radians, compared
                                        // directly with the normalised candidate directions.
                                        double dStartAngle = GetRadianFromDecimal(oTargetArc.StartAngleRaw);
                                        double dEndAngle = GetRadianFromDecimal(oTargetArc.EndAngleRaw);
                                       
                                        foreach (PointF oPoint in oPointsOfIntersection)
                                        {
                                            double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oTargetArc), oPoint).GetDirection();

                                            if (IsArcHyperExtended(oTargetArc))
                                            {
                                                if (dDirection > dEndDiection2 + AngleTolerance)
                                                {
                                                    dDirection -= (2 * Math.PI);
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection < dEndDiection2 + AngleTolerance)
                                                {
                                                    dDirection += (2 * Math.PI);
                                                }
                                            }

                                            if (Math.Abs(dDirection - dStartAngle) < dShortestLength)
                                            {
                                                 dShortestLength = Math.Abs(dDirection - dStartAngle);
                                                 dStartClosestDistance = dDirection;
                                            }
                                        }

                                        dShortestLength = Double.MaxValue;

                                        foreach (PointF oPoint in oNextPointsOfIntersection)
                                        {
                                            double dDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oTargetArc), oPoint).GetDirection();

                                            if (IsArcHyperExtended(oTargetArc))
                                            {
                                                if (dDirection < dStartDirection2 - AngleTolerance)
                                                {
                                                    dDirection += (2 * Math.PI);
                                                }
                                            }
                                            else
                                            {
                                                if (dDirection > dStartDirection2 - AngleTolerance)
                                                {
                                                    dDirection -= (2 * Math.PI);
                                                }
                                            }

                                            if (Math.Abs(dDirection - dEndAngle) < dShortestLength)
                                            {
                                                dShortestLength = Math.Abs(dDirection - dEndAngle);
                                                dEndClosestDistance = dDirection;
                                            }
                                        }


                                        if ((dStartClosestDistance > Double.MinValue) && (dStartClosestDistance < Double.MaxValue) && (dEndClosestDistance > Double.MinValue) && (dEndClosestDistance < Double.MaxValue))
                                        {
                                            oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles(oOffsettedArc.CenterX, oOffsettedArc.CenterY, oOffsettedArc.Radius, (float)GetDecimalFromRadian(dStartClosestDistance), (float)GetDecimalFromRadian(dEndClosestDistance), oTargetArc.HyperExtended, oOffsettedArc.LineWidth, oOffsettedArc.LineColor, oOffsettedArc.LineStyle);
                                            (oNewPrime as DrawArc).HyperExtended = oTargetArc.HyperExtended;
                                        }

                                    }

                                    break;
                            }

                        }
                        
                        // Results keep the list order. The binding maps each result to its source
                        // prime, or a bridge arc to itself.
                        if (oNewPrime != null)
                        {
                            oResultPrimes.Add(oNewPrime);

                            if (OffsetedToOriginalPrimeBinding != null)
                            {
                                OffsetedToOriginalPrimeBinding.Add(oNewPrime, oOffsetBindings[oOffsettedPrime]);
                            }
                        }
                    }
                }
                else if (oOffsettedPrimes.Count > 1)
                {
                    // With exactly two pieces, only a line paired with an arc is handled. Two
                    // lines or two arcs give an empty result.
                    GenericPrimeType eTypeOne = GetPrimeType(oOffsettedPrimes[0]);
                    GenericPrimeType eTypeTwo = GetPrimeType(oOffsettedPrimes[1]);

                    if (((eTypeOne == GenericPrimeType.Line) && (eTypeTwo == GenericPrimeType.Arc)) || ((eTypeOne == GenericPrimeType.Arc) && (eTypeTwo == GenericPrimeType.Line)))
                    {
                        DrawLine oLine = null;
                        DrawArc oArc = null;

                        if (eTypeOne == GenericPrimeType.Line)
                        {
                            oLine = oOffsettedPrimes[0] as DrawLine;
                            oArc = oOffsettedPrimes[1] as DrawArc;
                        }
                        else
                        {
                            oLine = oOffsettedPrimes[1] as DrawLine;
                            oArc = oOffsettedPrimes[0] as DrawArc;
                        }

                        PointF[] oPointsOfIntersection = CalculateIntersectionPoints(oLine, oArc, LineTolerance, AngleTolerance);

                        if (FoundIntersectionPoints != null)
                        {
                            FoundIntersectionPoints.AddRange(oPointsOfIntersection);
                        }

                        // The line and the arc must cross at exactly two points. The line becomes
                        // the chord between those points, and the arc is rebuilt about the shared
                        // center between the two crossing angles.
                        if (oPointsOfIntersection.Length == 2)
                        {
                            DrawArc oOriginalArc = oOffsetBindings[oArc] as DrawArc;

                            // Angles are measured from the source arc's center and ordered so that
                            // dAngleOne is the smaller. Crossings at 30° and 150° give an arc from
                            // 30° to 150° for a positive source arc without HyperExtended, and an
                            // arc from −210° to 30° for a positive HyperExtended one.
                            double dFirstDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oOriginalArc), oPointsOfIntersection[0]).GetDirection();
                            double dSecondDirection = VectorComponent.GenerateFromStartPointEndPoint(GetBrabeRen(oOriginalArc), oPointsOfIntersection[1]).GetDirection();

                            double dAngleOne, dAngleTwo;

                            if (dFirstDirection < dSecondDirection)
                            {
                                dAngleOne = dFirstDirection;
                                dAngleTwo = dSecondDirection;
                            }
                            else
                            {
                                dAngleOne = dSecondDirection;
                                dAngleTwo = dFirstDirection;
                            }

                            DrawLine oResultLine = null;
                            DrawArc oResultArc = null;

                            // The chord runs between the two crossings in the order
                            // CalculateIntersectionPoints returned them, and the sort below sets
                            // the final direction.
                            oResultLine = new DrawLine(oPointsOfIntersection[0].X, oPointsOfIntersection[0].Y, oPointsOfIntersection[1].X, oPointsOfIntersection[1].Y, oLine.LineWidth, oLine.LineColor, oLine.LineStyle);

                            if (IsArcHyperExtended(oOriginalArc))
                            {
                                if (GetSweepAngle(oOriginalArc) > 0)
                                {
                                    oResultArc = DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, (float)GetDecimalFromRadian(dAngleTwo - (2 * Math.PI)), (float)GetDecimalFromRadian(dAngleOne), oOriginalArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
                                }
                                else
                                {
                                    oResultArc = DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, (float)GetDecimalFromRadian(dAngleOne), (float)GetDecimalFromRadian(dAngleTwo - (2 * Math.PI)), oOriginalArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
                                }
                            }
                            else
                            {
                                if (GetSweepAngle(oOriginalArc) > 0)
                                {
                                    oResultArc = DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, (float)GetDecimalFromRadian(dAngleOne), (float)GetDecimalFromRadian(dAngleTwo), oOriginalArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
                                }
                                else
                                {
                                    oResultArc = DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, (float)GetDecimalFromRadian(dAngleTwo), (float)GetDecimalFromRadian(dAngleOne), oOriginalArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
                                }



                            }


                            // The chord and the arc are passed through GetSortedPrimes so they
                            // come back chained from the bottom-left point.
                            ADrawItems[] oFinalPrimes = GetSortedPrimes(new ADrawItems[] { oResultLine, oResultArc }, LineTolerance, AngleTolerance, null, null);

                            foreach (ADrawItems oNewPrime in oFinalPrimes)
                            {
                                oResultPrimes.Add(oNewPrime);
                            }

                        }
                    }
                }
                else if (oOffsettedPrimes.Count > 0)
                {
                    // A single piece gives a full circle at the offset radius: 0° to 360° for a
                    // positive source sweep, otherwise 360° to 0° with HyperExtended set. A lone
                    // line gives nothing.
                    DrawArc oArc = oOffsettedPrimes[0] as DrawArc;

                    if (oArc != null)
                    {
                        if (GetSweepAngle(oOffsetBindings[oArc] as DrawArc) > 0)
                        {
                            oResultPrimes.Add(DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, 0, 360, false, oArc.LineWidth, oArc.LineColor, oArc.LineStyle));
                        }
                        else
                        {
                            oResultPrimes.Add(DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, 360, 0, true, oArc.LineWidth, oArc.LineColor, oArc.LineStyle));
                        }
                    }

                }
            }
            else
            {
                //No offsetting necessary, just add clones of the original primes
                foreach (ADrawItems oSourcePrime in SourcePrimes)
                {
                    // Clones keep the caller's primes separate from the result.
                    oResultPrimes.Add(GetClonedPrime(oSourcePrime));
                }
            }




            return oResultPrimes.ToArray();
        }

        /// <summary>
        /// Runs the full offset pipeline on a layer: arc end angles are corrected, then the primes
        /// are chained, simplified, offset and normalised, in that order. Chaining comes first
        /// because offsetting treats list neighbours as path neighbours. Simplifying comes next so
        /// that collinear neighbours, whose shifted lines would be parallel and yield no crossing,
        /// are merged before offsetting.
        /// </summary>
        public static ADrawItems[] GenerateFinalOffsetedPrimes(LayerContainer SourceLayer, double OffsetAmount, double LineTolerance, double AngleTolerance, Dictionary<ADrawItems, ADrawItems> OffsetedToOriginalPrimeBinding, List<PointF> FoundIntersectionPoints)
        {
            // The layer's list is copied so that sorting and simplifying never reorder it, though
            // the arc objects themselves are shared.
            List<ADrawItems> oPrimeCandidatesToOffset = new List<ADrawItems>();
            foreach (ADrawItems oCandidatePrime in SourceLayer.oPrimes)
            {
                oPrimeCandidatesToOffset.Add(oCandidatePrime);
            }

            //Correct arcs whose end angle of 360 was stored as 0
            foreach (ADrawItems oPrime in oPrimeCandidatesToOffset)
            {
                // The correction changes the layer's own arc objects in place, so the source layer
                // keeps the corrected end angles after the call.
                CorrectZALDETIAPrimeErrors(oPrime, LineTolerance, AngleTolerance);
            }

            return GetNormallizedPrimes(GetOffsettedPrimes(GetSimplifiedPrimes(GetSortedPrimes(oPrimeCandidatesToOffset, LineTolerance, AngleTolerance, null, null), LineTolerance, AngleTolerance), OffsetAmount, LineTolerance, AngleTolerance, OffsetedToOriginalPrimeBinding, FoundIntersectionPoints));
        }
        /// <summary>
        /// Runs the same pipeline on the origin object of each truncation piece; pieces whose
        /// origin is null are skipped.
        /// </summary>
        public static ADrawItems[] GenerateFinalOffsetedPrimes(Truncation SourceTruncation, double OffsetAmount, double LineTolerance, double AngleTolerance, Dictionary<ADrawItems, ADrawItems> OffsetedToOriginalPrimeBinding, List<PointF> FoundIntersectionPoints)
        {
            List<ADrawItems> oPrimeCandidatesToOffset = new List<ADrawItems>();

            foreach (TruncationPiece oPiece in SourceTruncation.PieceList)
            {
                object oOriginObject = null;
                oPiece.GetOrigin(out oOriginObject);
                if (oOriginObject != null) oPrimeCandidatesToOffset.Add(oOriginObject as ADrawItems);
            }

            //Correct arcs whose end angle of 360 was stored as 0
            foreach (ADrawItems oPrime in oPrimeCandidatesToOffset)
            {
                CorrectZALDETIAPrimeErrors(oPrime, LineTolerance, AngleTolerance);
            }

            return GetNormallizedPrimes(GetOffsettedPrimes(GetSimplifiedPrimes(GetSortedPrimes(oPrimeCandidatesToOffset, LineTolerance, AngleTolerance, null,null), LineTolerance, AngleTolerance), OffsetAmount, LineTolerance, AngleTolerance, OffsetedToOriginalPrimeBinding, FoundIntersectionPoints));
        }

        /// <summary>
        /// Draws one connector from each vertex of group two to the nearest vertex of group one,
        /// styled after TemplatePrime. Vertices come from GetLayerVerticies with 0 faces, so arcs
        /// contribute only their two ends. An empty group one gives no connectors.
        /// </summary>
        public static ADrawItems[] GetMiteredDetailPrimes(IEnumerable<ADrawItems> PrimeGroupOne, IEnumerable<ADrawItems> PrimeGroupTwo, ADrawItems TemplatePrime)
        {
            List<ADrawItems> oDetailPrimes = new List<ADrawItems>();
            
            //Process: Calculate verticies of group two which pair with group one.
            PointF[] oPrimeGroupTwoVerticies = GetLayerVerticies(PrimeGroupTwo, 0);
            //End Process

            foreach (PointF oTargetVertex in oPrimeGroupTwoVerticies)
            {
                double dClosestVertexDistance = Double.MaxValue;
                PointF oClosestVertex = PointF.Empty;

                // When two group-one vertices are equally near, the first one found is kept.
                PointF[] oPrimeGroupOneVerticies = GetLayerVerticies(PrimeGroupOne, 0);
                
                foreach (PointF oVertex in oPrimeGroupOneVerticies)
                {
                    VectorComponent vmatch = SGFunctions.VectorComponent.GenerateFromStartPointEndPoint(oTargetVertex, oVertex);

                    if (vmatch.GetMagnitude() < dClosestVertexDistance)
                    {
                        dClosestVertexDistance = vmatch.GetMagnitude();
                        oClosestVertex = oVertex;
                    }

                }

                //Add result to detail display prime
                if (dClosestVertexDistance < Double.MaxValue)
                {
                    float fWidth = 0;
                    Color oColor = Color.White;
                    short iStyle = 0;
                    switch (GetPrimeType(TemplatePrime))
                    {
                        case GenericPrimeType.Line:
                            fWidth = (TemplatePrime as DrawLine).LineWidth;
                            oColor = (TemplatePrime as DrawLine).LineColor;
                            iStyle = (TemplatePrime as DrawLine).LineStyle;
                            break;
                        case GenericPrimeType.Arc:
                            fWidth = (TemplatePrime as DrawArc).LineWidth;
                            oColor = (TemplatePrime as DrawArc).LineColor;
                            iStyle = (TemplatePrime as DrawArc).LineStyle;
                            break;
                    }

                    // Each connector runs from the group-two vertex to its nearest group-one
                    // vertex, using the template's width, color and style, or white with width 0
                    // and style 0 when the template is neither a line nor an arc.
                    oDetailPrimes.Add(new DrawLine(oTargetVertex.X, oTargetVertex.Y, oClosestVertex.X, oClosestVertex.Y, fWidth, oColor, iStyle));
                }
            }

            return oDetailPrimes.ToArray();
        }

        /// <summary>
        /// For every prime of the inner group, emits the prime itself plus short connector lines
        /// from its two ends out to the other group, styled after TemplatePrime. Group one counts
        /// as inner only if every one of its vertices lies inside group two according to
        /// IsPointInPolygon; otherwise the roles swap.
        /// </summary>
        public static ADrawItems[] GetPiecePrimes(IEnumerable<ADrawItems> PrimeGroupOne, IEnumerable<ADrawItems> PrimeGroupTwo, ADrawItems TemplatePrime, double LineTolerance, double AngleTolerance)
        {
            List<ADrawItems> oDetailPrimes = new List<ADrawItems>();
            
            IEnumerable<ADrawItems> oSource = null;
            IEnumerable<ADrawItems> oTest = null;
            
            float fWidth = 0;
            Color oColor = Color.White;
            short iStyle = 0;
            // Style is taken from the template once. A template that is neither a line nor an arc
            // leaves white, width 0 and style 0.
            switch (GetPrimeType(TemplatePrime))
            {
                case GenericPrimeType.Line:
                    fWidth = (TemplatePrime as DrawLine).LineWidth;
                    oColor = (TemplatePrime as DrawLine).LineColor;
                    iStyle = (TemplatePrime as DrawLine).LineStyle;
                    break;
                case GenericPrimeType.Arc:
                    fWidth = (TemplatePrime as DrawArc).LineWidth;
                    oColor = (TemplatePrime as DrawArc).LineColor;
                    iStyle = (TemplatePrime as DrawArc).LineStyle;
                    break;
            }

            bool bAddPiecePrime = true;

            // Each vertex is tested with a ray cast 1000 units toward positive X, so group two
            // must lie within that reach of the vertices.
            foreach (PointF oVerticie in GetLayerVerticies(PrimeGroupOne, 0))
            {
                if (!IsPointInPolygon(PrimeGroupTwo, oVerticie, 1000f, LineTolerance, AngleTolerance))
                {
                    bAddPiecePrime = false;
                    break;
                }
            }

            if (bAddPiecePrime)
            {
                oSource = PrimeGroupOne;
                oTest = PrimeGroupTwo;
            }
            else
            {
                oSource = PrimeGroupTwo;
                oTest = PrimeGroupOne;
            }
            
            foreach (ADrawItems oPrime in oSource)
            {
                // Each inner prime starts its own list with itself and then gains at most one
                // connector at each end.
                List<ADrawItems> oPieceList = new List<ADrawItems>();
                bool bAddPrime = true;
                oPieceList.Add(oPrime);

                List<PointF> oPointsOfIntersectionStart = new List<PointF>();
                List<PointF> oPointsOfIntersectionEnd = new List<PointF>();
                List<ADrawItems> oIntersectedPrimesInStart = new List<ADrawItems>();
                List<ADrawItems> oIntersectedPrimesInEnd = new List<ADrawItems>();
                PointF oPotentialStartOne = PointF.Empty;
                PointF oPotentialEndOne = PointF.Empty;

                DrawLine oExtendedLineOne = null;
                DrawLine oExtendedLineTwo = null;

                switch (GetPrimeType(oPrime))
                {
                    case GenericPrimeType.Line:

                        // For a line, both connectors run 1000 units along its direction plus π/2,
                        // one from its start and one from its end. For (0,0)-(10,0), they head
                        // from (0,0) and (10,0) toward positive Y.
                        VectorComponent oTempLineVector = VectorComponent.GenerateFromDrawLine(oPrime as DrawLine);
                        VectorComponent oPerpendicularSE = VectorComponent.GenerateFromMagnitudeDirection(1000, oTempLineVector.GetDirection() + (Math.PI / 2));

                        oPotentialStartOne = oPerpendicularSE.GetTerminusPoint(GetStartPoint(oPrime as DrawLine));
                        oExtendedLineOne = new DrawLine(oPrime.X1, oPrime.Y1, oPotentialStartOne.X, oPotentialStartOne.Y, fWidth, oColor, iStyle);

                        oPotentialEndOne = oPerpendicularSE.GetTerminusPoint(GetEndPoint(oPrime as DrawLine));
                        oExtendedLineTwo = new DrawLine(oPrime.X2, oPrime.Y2, oPotentialEndOne.X, oPotentialEndOne.Y, fWidth, oColor, iStyle);


                        break;
                    case GenericPrimeType.Arc:

                        VectorComponent oStartVec = new VectorComponent();
                        VectorComponent oEndVec = new VectorComponent();

                        // For an arc, the connectors run radially from its ends. For a positive
                        // sweep they point toward and past the center (angle plus π); for a
                        // negative sweep they point away from the center.
                        if (GetSweepAngle(oPrime as DrawArc) > 0)
                        {
                            oStartVec = VectorComponent.GenerateFromMagnitudeDirection(1000,  GetRadianFromDecimal((oPrime as DrawArc).StartAngleRaw) + (Math.PI));
                            oEndVec = VectorComponent.GenerateFromMagnitudeDirection(1000, GetRadianFromDecimal((oPrime as DrawArc).EndAngleRaw) + (Math.PI));
                        }
                        else
                        {
                            oStartVec = VectorComponent.GenerateFromMagnitudeDirection(1000, GetRadianFromDecimal((oPrime as DrawArc).StartAngleRaw));
                            oEndVec = VectorComponent.GenerateFromMagnitudeDirection(1000, GetRadianFromDecimal((oPrime as DrawArc).EndAngleRaw));
                        }

                        oPotentialStartOne = oStartVec.GetTerminusPoint(GetStartPoint(oPrime as DrawArc));
                        oExtendedLineOne = new DrawLine(oPrime.X1, oPrime.Y1, oPotentialStartOne.X, oPotentialStartOne.Y, fWidth, oColor, iStyle);

                        oPotentialEndOne = oEndVec.GetTerminusPoint(GetEndPoint(oPrime as DrawArc));
                        oExtendedLineTwo = new DrawLine(oPrime.X2, oPrime.Y2, oPotentialEndOne.X, oPotentialEndOne.Y, fWidth, oColor, iStyle);

                        break;
                }

                oPointsOfIntersectionStart.Clear();
                oPointsOfIntersectionEnd.Clear();

                // Crossings of both connectors with every test prime are gathered, along with
                // which test primes were hit.
                foreach (ADrawItems oTestPrime in oTest)
                {
                    PointF[] oPointOfIntersectionOneStart = CalculateIntersectionPoints(oExtendedLineOne, oTestPrime, LineTolerance, AngleTolerance);
                    PointF[] oPointOfIntersectionOneEnd = CalculateIntersectionPoints(oExtendedLineTwo, oTestPrime, LineTolerance, AngleTolerance);
                    oPointsOfIntersectionStart.AddRange(oPointOfIntersectionOneStart);
                    oPointsOfIntersectionEnd.AddRange(oPointOfIntersectionOneEnd);
                    if (oPointOfIntersectionOneStart.Length != 0)
                    {
                        oIntersectedPrimesInStart.Add(oTestPrime);
                    }
                    if (oPointOfIntersectionOneEnd.Length != 0)
                    {
                        oIntersectedPrimesInEnd.Add(oTestPrime);
                    }


                }

                double dShortestLength = Double.MaxValue;
                double dNearestLength = Double.MaxValue;

                double dShortestReturnLength = Double.MaxValue;
                double dNearesetReturnLength = Double.MaxValue;

                PointF oNewVertexStart = PointF.Empty;
                PointF oNewVertexEnd = PointF.Empty;

                // Crossings of the connectors with the inner group itself give the distance to the
                // nearest own prime in the way.
                foreach (ADrawItems oPieceInContention in oSource)
                {
                    foreach (PointF oIntersectionPointTwo in CalculateIntersectionPoints(oExtendedLineOne, oPieceInContention, LineTolerance, AngleTolerance))
                    {
                        double dDistanceFromCheckPrimeStart = SGFunctions.VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oExtendedLineOne), oIntersectionPointTwo).GetMagnitude();
                        // The LineTolerance floor drops crossings at the connector's own start,
                        // where it touches the prime it grows from and that prime's neighbours.
                        if (dDistanceFromCheckPrimeStart < dNearestLength && dDistanceFromCheckPrimeStart > LineTolerance)
                        {
                            dNearestLength = dDistanceFromCheckPrimeStart;
                        }
                    }

                    foreach (PointF oIntersectionPointTwo in CalculateIntersectionPoints(oExtendedLineTwo, oPieceInContention, LineTolerance, AngleTolerance))
                    {
                        double dDistanceFromCheckPrimeEnd = SGFunctions.VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oExtendedLineTwo), oIntersectionPointTwo).GetMagnitude();
                        if (dDistanceFromCheckPrimeEnd < dNearesetReturnLength && dDistanceFromCheckPrimeEnd > LineTolerance)
                        {
                            dNearesetReturnLength = dDistanceFromCheckPrimeEnd;
                        }
                    }
                }

                foreach (PointF oIntersectionPointOne in oPointsOfIntersectionStart)
                {
                    double dDistanceFromTargetPrime = SGFunctions.VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oExtendedLineOne), oIntersectionPointOne).GetMagnitude();
                    if (dDistanceFromTargetPrime < dShortestLength)
                    {
                        dShortestLength = dDistanceFromTargetPrime;
                        oNewVertexStart = oIntersectionPointOne;
                    }
                }

                // A connector is kept, cut at the nearest test crossing, only if that crossing is
                // closer than every own-group crossing. A test hit at 3 with an own hit at 5 adds
                // a line of length 3; an own hit at 2 adds nothing, and no test hit adds nothing.
                if (oNewVertexStart != PointF.Empty)
                {
                    if (dShortestLength < dNearestLength)
                    {
                        oPieceList.Add(new DrawLine(oExtendedLineOne.X1, oExtendedLineOne.Y1, oNewVertexStart.X, oNewVertexStart.Y, fWidth, oColor, iStyle));
                    }
                }

                foreach (PointF oIntersectionPointOne in oPointsOfIntersectionEnd)
                {
                    double dDistanceFromTargetPrime = SGFunctions.VectorComponent.GenerateFromStartPointEndPoint(GetStartPoint(oExtendedLineTwo), oIntersectionPointOne).GetMagnitude();
                    if (dDistanceFromTargetPrime < dShortestReturnLength)
                    {
                        dShortestReturnLength = dDistanceFromTargetPrime;
                        oNewVertexEnd = oIntersectionPointOne;
                    }
                }

                if (oNewVertexEnd != PointF.Empty)
                {
                    if (dShortestReturnLength < dNearesetReturnLength)
                    {
                        oPieceList.Add(new DrawLine(oExtendedLineTwo.X1, oExtendedLineTwo.Y1, oNewVertexEnd.X, oNewVertexEnd.Y, fWidth, oColor, iStyle));
                    }
                }

                if (bAddPrime)
                {
                    oDetailPrimes.AddRange(oPieceList);
                }
            }

            return oDetailPrimes.ToArray();
        }

        #endregion

        #region //Static Helper Functions

        /// <summary>
        /// Returns a copy with a non-negative arc sweep. An arc with negative sweep is reversed,
        /// swapping its start and end angles, which flips the sign of GetSweepAngle. Lines and
        /// positive arcs are cloned, and other prime kinds give null through GetClonedPrime.
        /// </summary>
        public static ADrawItems GetNormallizedPrime(ADrawItems SourcePrime)
        {
            GenericPrimeType eType = GetPrimeType(SourcePrime);
            if (eType == GenericPrimeType.Arc && GetSweepAngle(SourcePrime as DrawArc) < 0)
            {
                return GetReversedPrime(SourcePrime);
            }
            else
            {
                return GetClonedPrime(SourcePrime);
            }
        }

        public static ADrawItems[] GetNormallizedPrimes(IEnumerable<ADrawItems> SourcePrimes)
        {
            List<ADrawItems> oNormalPrimes = new List<ADrawItems>();

            foreach (ADrawItems oSourcePrime in SourcePrimes)
            {
                oNormalPrimes.Add(GetNormallizedPrime(oSourcePrime));
            }

            return oNormalPrimes.ToArray();
        }

        /// <summary>
        /// Classifies by the runtime class's short name, so a subclass with a different name is
        /// NotSpecified.
        /// </summary>
        public static GenericPrimeType GetPrimeType(ADrawItems SourcePrime)
        {
            switch (SourcePrime.GetType().Name)
            {
                case "DrawLine":
                    return GenericPrimeType.Line;
                case "DrawArc":
                    return GenericPrimeType.Arc;
                default:
                    return GenericPrimeType.NotSpecified;
            }
        }

        /// <summary>
        /// Builds a new prime with the same geometry and style. Lines are rebuilt from their
        /// endpoints. Arcs are rebuilt from center, radius, raw angles and HyperExtended through
        /// GenerateFromAbsoluteStartEndAngles, with HyperExtended assigned again afterwards. Any
        /// other type returns null.
        /// </summary>
        public static ADrawItems GetClonedPrime(ADrawItems SourcePrime)
        {
            ADrawItems oNewPrime = null;

            switch (SourcePrime.GetType().Name)
            {
                case "DrawLine":
                    DrawLine oLine = SourcePrime as DrawLine;
                    oNewPrime = new DrawLine(oLine.X1, oLine.Y1, oLine.X2, oLine.Y2, oLine.LineWidth, oLine.LineColor, oLine.LineStyle);
                    break;
                case "DrawArc":
                    DrawArc oArc = SourcePrime as DrawArc;
                    oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles(oArc.CenterX, oArc.CenterY, oArc.Radius, oArc.StartAngleRaw, oArc.EndAngleRaw, oArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
					((DrawArc)oNewPrime).HyperExtended = oArc.HyperExtended;
                    break;
            }


            return oNewPrime;
        }

        /// <summary>
        /// Same kind of copy with the direction flipped: line endpoints are swapped, and arc start
        /// and end angles are swapped with HyperExtended kept. (0,0)-(3,0) becomes (3,0)-(0,0), and
        /// an arc from 30° to 120° becomes one from 120° to 30°.
        /// </summary>
        public static ADrawItems GetReversedPrime(ADrawItems SourcePrime)
        {
            ADrawItems oNewPrime = null;

            switch (SourcePrime.GetType().Name)
            {
                case "DrawLine":
                    DrawLine oLine = SourcePrime as DrawLine;
                    oNewPrime = new DrawLine(oLine.X2, oLine.Y2, oLine.X1, oLine.Y1, oLine.LineWidth, oLine.LineColor, oLine.LineStyle);
                    break;
                case "DrawArc":
                    DrawArc oArc = SourcePrime as DrawArc;
					oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles( oArc.CenterX, oArc.CenterY, oArc.Radius, oArc.EndAngleRaw, oArc.StartAngleRaw, oArc.HyperExtended, oArc.LineWidth, oArc.LineColor, oArc.LineStyle);
					((DrawArc)oNewPrime).HyperExtended = oArc.HyperExtended;
                    break;
            }

            return oNewPrime;
        }

        /// <summary>
        /// Copy of an arc about the same center, with the same angles and flags but a new radius.
        /// </summary>
        public static DrawArc GetModifiedRadiusArcClone(DrawArc SourceArc, float NewRadius)
        {
            DrawArc oNewPrime = DrawArc.GenerateFromAbsoluteStartEndAngles(SourceArc.CenterX, SourceArc.CenterY, NewRadius, SourceArc.StartAngleRaw, SourceArc.EndAngleRaw, SourceArc.HyperExtended, SourceArc.LineWidth, SourceArc.LineColor, SourceArc.LineStyle);
										   
			oNewPrime.HyperExtended = SourceArc.HyperExtended; 
            return oNewPrime;
        }

        /// <summary>
        /// Each axis is compared separately with a strict less-than, so the match region is a
        /// square. With tolerance 0.01, (0,0) and (0.009,0.009) are equal, but (0,0) and (0.01,0)
        /// are not.
        /// </summary>
        public static bool ArePointsEqual(PointF PointOne, PointF PointTwo, double Tolerance)
        {
            return ((Math.Abs(PointOne.X - PointTwo.X) < Tolerance) && (Math.Abs(PointOne.Y - PointTwo.Y) < Tolerance));
        }

        /// <summary>
        /// Equal means the same kind and the same geometry in the same direction, so a line and its
        /// reverse are not equal. Arcs must match center, radius, start angle and end angle. Primes
        /// of any other kind are never equal, even to themselves.
        /// </summary>
        public static bool ArePrimesEqual(ADrawItems PrimeOne, ADrawItems PrimeTwo, double LineTolerance, double AngleTolerance)
        {
            GenericPrimeType eTypeOne = GetPrimeType(PrimeOne);
            GenericPrimeType eTypeTwo = GetPrimeType(PrimeTwo);

            if (eTypeOne == eTypeTwo)
            {
                switch (eTypeOne)
                {
                    case GenericPrimeType.Line:

                        if (ArePointsEqual(GetStartPoint(PrimeOne), GetStartPoint(PrimeTwo), LineTolerance) && (ArePointsEqual(GetEndPoint(PrimeOne), GetEndPoint(PrimeTwo), LineTolerance)))
                        {
                            return true;
                        }

                        break;
                    case GenericPrimeType.Arc:

                        DrawArc oArcOne = PrimeOne as DrawArc;
                        DrawArc oArcTwo = PrimeTwo as DrawArc;

                        // Angles are compared in radians against AngleTolerance, so 0° and 360°
                        // count as different.
                        if (ArePointsEqual(GetBrabeRen(oArcOne), GetBrabeRen(oArcTwo), LineTolerance) && (Math.Abs(oArcOne.Radius - oArcTwo.Radius) < LineTolerance) && (Math.Abs(GetRadianFromDecimal(oArcOne.StartAngleRaw) - GetRadianFromDecimal(oArcTwo.StartAngleRaw)) < AngleTolerance) && (Math.Abs(GetRadianFromDecimal(oArcOne.EndAngleRaw) - GetRadianFromDecimal(oArcTwo.EndAngleRaw)) < AngleTolerance))
                        {
                            return true;
                        }

                        break;
                }
            }

            return false;
        }

        public static double GetRadianFromDecimal(double DecimalValue)
        {
            // 180 gives π and 90 gives π/2.
            return (DecimalValue * (Math.PI / 180));
        }

        public static double GetDecimalFromRadian(double RadianValue)
        {
            return (RadianValue * (180 / Math.PI));
        }

        /// <summary>
        /// Adds a full turn, in place, to an arc end angle within AngleTolerance of 0: 0 becomes
        /// 360, and −0.000001 with a tolerance of 0.00001 becomes 359.999999. The tolerance is
        /// compared with degrees here, unlike the radian comparisons elsewhere. Lines and other
        /// primes are untouched.
        /// </summary>
        public static void CorrectZALDETIAPrimeErrors(ADrawItems SourcePrime, double LineTolerance, double AngleTolerance)
        {
            GenericPrimeType eType = GetPrimeType(SourcePrime);

            if (eType == GenericPrimeType.Arc) 
            {
                DrawArc oArc = SourcePrime as DrawArc;

                if (Math.Abs(oArc.EndAngleRaw) < AngleTolerance) //end angles of 360 are stored as 0
                {
                    oArc.EndAngleRaw += 360;
                }
            }
        }

        /// <summary>
        /// Signed sweep in degrees. Without HyperExtended it is end minus start, so 30° to 120°
        /// gives 90 and 300° to 60° gives −240. With HyperExtended the result goes the other way
        /// round the circle: start 300 and end 60 give 60 + 360 − 300 = 120, and start 60 and end
        /// 300 give 300 − 360 − 60 = −120.
        /// </summary>
        public static double GetSweepAngle(DrawArc SourceArc)
        {
            if (IsArcHyperExtended(SourceArc))
            {
                if (SourceArc.StartAngleRaw > SourceArc.EndAngleRaw)
                {
                    return ((SourceArc.EndAngleRaw + 360) - SourceArc.StartAngleRaw);
                }
                else
                {
                    return ((SourceArc.EndAngleRaw - 360) - SourceArc.StartAngleRaw);
                }
            }
            else
            {
                return SourceArc.EndAngleRaw - SourceArc.StartAngleRaw;
            }
        }

        public static PointF GetStartPoint(ADrawItems SourcePrime)
        {
            return new PointF(SourcePrime.X1, SourcePrime.Y1);
        }

        public static PointF GetEndPoint(ADrawItems SourcePrime)
        {
            return new PointF(SourcePrime.X2, SourcePrime.Y2);
        }

        public static PointF GetBrabeRen(DrawArc SourceArc)
        {
            // Returns CenterX and CenterY as a point; the templating code measures every arc angle
            // from it.
            return new PointF(SourceArc.CenterX, SourceArc.CenterY);
        }

        /// <summary>
        /// Midpoint along the prime. For a line it is half the length along its direction from the
        /// start; a zero-length line has a NaN direction, so its midpoint is NaN. For an arc it is
        /// the point at the start angle plus half the sweep on its circle. Other prime kinds give
        /// PointF.Empty.
        /// </summary>
        public static PointF GetMidPoint(ADrawItems SourcePrime)
        {
            GenericPrimeType eType = GetPrimeType(SourcePrime);

            switch (eType)
            {
                case GenericPrimeType.Line:
                    VectorComponent oVector = VectorComponent.GenerateFromDrawLine(SourcePrime as DrawLine);
                    oVector = VectorComponent.GenerateFromMagnitudeDirection(oVector.GetMagnitude() / 2f, oVector.GetDirection());

                    return oVector.GetTerminusPoint(GetStartPoint(SourcePrime));
                case GenericPrimeType.Arc:

                    // Radius 2 about (0,0) from 0° to 90° gives the point at 45°, about (1.414,
                    // 1.414).
                    return VectorComponent.GenerateFromMagnitudeDirection((SourcePrime as DrawArc).Radius, GetRadianFromDecimal((SourcePrime as DrawArc).StartAngleRaw + (GetSweepAngle(SourcePrime as DrawArc) / 2))).GetTerminusPoint(GetBrabeRen(SourcePrime as DrawArc));
            }

            return PointF.Empty;
        }

        /// <summary>
        /// HyperExtended decides how GetSweepAngle, the on-arc test and the offset rules read an
        /// arc's angle pair.
        /// </summary>
        public static bool IsArcHyperExtended(DrawArc SourceArc)
        {
            return SourceArc.HyperExtended;
        }
        
        #endregion

        #region //Static Polygon Detection Functions

        /// <summary>
        /// Collects the distinct endpoints of lines and the sampled points of arcs, in first-seen
        /// order. RadiusFaceCount sets how many pieces each arc is split into, and 0 keeps only an
        /// arc's two ends.
        /// </summary>
        public static PointF[] GetLayerVerticies(IEnumerable<ADrawItems> SourcePrimes, int RadiusFaceCount)
        {
            List<PointF> oVerticies = new List<PointF>();

            foreach (ADrawItems oPrime in SourcePrimes)
            {
                List<PointF> oPrimeVerticies = new List<PointF>();

                switch (oPrime.GetType().Name)
                {
                    case "DrawLine":
                        oPrimeVerticies.Add(new PointF(oPrime.X1, oPrime.Y1));
                        oPrimeVerticies.Add(new PointF(oPrime.X2, oPrime.Y2));
                        break;
                    case "DrawArc":
                        oPrimeVerticies.AddRange(GetArcVerticies(oPrime as DrawArc, RadiusFaceCount));
                        break;
                }

                foreach (PointF oVertex in oPrimeVerticies)
                {
                    bool bFound = false;

                    foreach (PointF oExistingVertex in oVerticies)
                    {
                        // A point within 0.001 on both axes of one already kept is dropped. This
                        // fixed 0.001 is independent of the tolerances passed elsewhere.
                        if ((Math.Abs(oVertex.X - oExistingVertex.X) < 0.001) && (Math.Abs(oVertex.Y - oExistingVertex.Y) < 0.001))
                        {
                            bFound = true;
                        }
                    }

                    if (!bFound)
                    {
                        oVerticies.Add(oVertex);
                    }
                }
            }

            return oVerticies.ToArray();
        }

        /// <summary>
        /// Returns the arc's X1/Y1, then FaceCount − 1 points spaced evenly by angle from the start
        /// angle, then X2/Y2. FaceCount 2 gives three points with the middle one at half the sweep,
        /// so radius 1 about (0,0) from 0° to 90° has its middle point at about (0.707, 0.707).
        /// </summary>
        public static PointF[] GetArcVerticies(DrawArc SourceArc, int FaceCount)
        {
            List<PointF> oVerticies = new List<PointF>();

            // The step angle is in radians. With FaceCount 0 it divides by zero, but the loop
            // below then runs no times, so only the two ends are returned.
            double dStepAngle = GetRadianFromDecimal(GetSweepAngle(SourceArc)) / FaceCount;

            oVerticies.Add(new PointF(SourceArc.X1, SourceArc.Y1));

            for (int iFace = 1; iFace < FaceCount; iFace++)
            {
                // Each point is computed from CenterX, CenterY, Radius and the start angle plus a
                // whole number of steps.
                oVerticies.Add(new PointF((float)(SourceArc.CenterX + Math.Cos(GetRadianFromDecimal(SourceArc.StartAngleRaw) + dStepAngle * iFace) * SourceArc.Radius), (float)(SourceArc.CenterY + Math.Sin(GetRadianFromDecimal(SourceArc.StartAngleRaw) + dStepAngle * iFace) * SourceArc.Radius)));
            }

            oVerticies.Add(new PointF(SourceArc.X2, SourceArc.Y2));

            return oVerticies.ToArray();
        }

        /// <summary>
        /// Finds the endpoint with the lowest Y across lines and arcs only, breaking ties within
        /// Tolerance by the lowest X. With tolerance 0.01, (5,0) followed by (2,0.005) gives
        /// (2,0.005), because the heights tie and 2 is more than 0.01 left of 5. With no line or
        /// arc, it returns (Single.MaxValue, Single.MaxValue).
        /// </summary>
        public static PointF GetBottomLeftPoint(IEnumerable<ADrawItems> SourcePrimes, double Tolerance)
        {
            PointF oLeftPoint = new PointF(Single.MaxValue, Single.MaxValue);

            foreach (ADrawItems oPrime in SourcePrimes)
            {
                switch (oPrime.GetType().Name)
                {
                    case "DrawLine":
                    case "DrawArc":

                        if (oPrime.Y1 < oLeftPoint.Y - Tolerance)
                        {
                            oLeftPoint.X = oPrime.X1;
                            oLeftPoint.Y = oPrime.Y1;
                        }
                        else if (Math.Abs(oPrime.Y1 - oLeftPoint.Y) < Tolerance)
                        {
                            if (oPrime.X1 < oLeftPoint.X - Tolerance)
                            {
                                oLeftPoint.X = oPrime.X1;
                                oLeftPoint.Y = oPrime.Y1;
                            }
                        }

                        if (oPrime.Y2 < oLeftPoint.Y - Tolerance)
                        {
                            oLeftPoint.X = oPrime.X2;
                            oLeftPoint.Y = oPrime.Y2;
                        }
                        else if (Math.Abs(oPrime.Y2 - oLeftPoint.Y) < Tolerance )
                        {
                            if (oPrime.X2 < oLeftPoint.X - Tolerance)
                            {
                                oLeftPoint.X = oPrime.X2;
                                oLeftPoint.Y = oPrime.Y2;
                            }
                        }

                        break;
                }
            }

            return oLeftPoint;
        }

        /// <summary>
        /// Copies the layer's prime list into an array. The foreach cast throws
        /// InvalidCastException if the list holds an object that is not an ADrawItems.
        /// </summary>
        public static ADrawItems[] GetPrimes(LayerContainer SourceLayer)
        {
            List<ADrawItems> oPrimes = new List<ADrawItems>();

            foreach (ADrawItems oPrime in SourceLayer.oPrimes)
            {
                oPrimes.Add(oPrime);
            }

            return oPrimes.ToArray();
        }

        /// <summary>
        /// Even-odd test: a horizontal ray of length TestMagnitude from the point toward positive X
        /// is intersected with every prime, and an odd number of crossings means inside. A point
        /// reported by two primes, such as a shared vertex, counts twice. A point (5,5) inside a 10
        /// by 10 square meets only the right side, once, and is inside.
        /// </summary>
        public static bool IsPointInPolygon(IEnumerable<ADrawItems> PolygonPrimes, PointF TestPoint, double TestMagnitude, double LineTolerance, double AngleTolerance)
        {
            // The ray is a DrawLine from the point to TestMagnitude units toward positive X.
            DrawLine oTestLine = new DrawLine(TestPoint.X, TestPoint.Y, Convert.ToSingle(TestPoint.X + TestMagnitude), TestPoint.Y, 0f, Color.White, 0);

            List<PointF> oCollisionPoints = new List<PointF>();

            foreach (ADrawItems oPrime in PolygonPrimes)
            {
                oCollisionPoints.AddRange(CalculateIntersectionPoints(oTestLine, oPrime, LineTolerance, AngleTolerance));
            }

            if (oCollisionPoints.Count % 2 == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Dispatches by runtime class name; other kinds are never on the line.
        /// </summary>
        public static bool IsPointOnLine(ADrawItems SourcePrime, PointF TestPoint, double LineTolerance, double AngleTolerance)
        {
            switch (SourcePrime.GetType().Name)
            {
                case "DrawLine":
                    return IsPointOnLine((SourcePrime as DrawLine), TestPoint, LineTolerance, AngleTolerance);
                case "DrawArc":
                    return IsPointOnLine((SourcePrime as DrawArc), TestPoint, LineTolerance, AngleTolerance);
            }

            return false;
        }

        /// <summary>
        /// A point lies on the segment when it matches the start within LineTolerance on both axes.
        /// Otherwise it must be no farther from the start than the length plus LineTolerance, its
        /// direction must match the line's within LineTolerance compared as radians, and its
        /// perpendicular distance must be under LineTolerance. For (0,0)-(10,0) with tolerance
        /// 0.01, (5,0.001) passes with direction 0.0002 and distance 0.001, while (−1,0) at
        /// direction π fails.
        /// </summary>
        public static bool IsPointOnLine(DrawLine SourceLine, PointF TestPoint, double LineTolerance, double AngleTolerance)
        {
            VectorComponent oMainVector = VectorComponent.GenerateFromDrawLine(SourceLine);
            VectorComponent oTestVector = VectorComponent.GenerateFromStartPointEndPoint(new PointF(SourceLine.X1, SourceLine.Y1), TestPoint);

            // A point at the start is accepted first because its direction from the start would be
            // NaN and fail every comparison.
            if ((Math.Abs(SourceLine.X1 - TestPoint.X) < LineTolerance) && (Math.Abs(SourceLine.Y1 - TestPoint.Y) < LineTolerance))
            {
                return true;
            }


            if (oTestVector.GetMagnitude() <= oMainVector.GetMagnitude() + LineTolerance)
            {
                if (Math.Abs(oTestVector.GetDirection() - oMainVector.GetDirection()) < LineTolerance && oTestVector.GetMagnitude() * Math.Sin(Math.Abs(oTestVector.GetDirection() - oMainVector.GetDirection())) < LineTolerance)
                {
                    return true;
                }
                else if (Math.Abs(oTestVector.GetDirection() - (2 * Math.PI)) < AngleTolerance)
                {
                    // Covers the wrap at the positive X axis: a point direction near 2π is
                    // accepted when the line's direction is under AngleTolerance, as when the
                    // point sits a hair below a line running along +X.
                    if (oMainVector.GetDirection() - 0 < AngleTolerance)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A point lies on the arc when its distance from the center is within LineTolerance of the
        /// radius and its direction from the center falls inside the arc's angular range, widened
        /// by AngleTolerance. For center (0,0), radius 2 and 0° to 90° without HyperExtended, the
        /// point (0,2) is at direction π/2, between 0 and π/2, and passes.
        /// </summary>
        public static bool IsPointOnLine(DrawArc SourceArc, PointF TestPoint, double LineTolerance, double AngleTolerance)
        {
            VectorComponent oTestVector = VectorComponent.GenerateFromStartPointEndPoint(new PointF(SourceArc.CenterX, SourceArc.CenterY), TestPoint);

            VectorComponent oStart = VectorComponent.GenerateFromMagnitudeDirection(SourceArc.Radius, GetRadianFromDecimal(SourceArc.StartAngleRaw));
            VectorComponent oEnd = VectorComponent.GenerateFromMagnitudeDirection(SourceArc.Radius, GetRadianFromDecimal(SourceArc.EndAngleRaw));


            // Radial check first: points off the circle are rejected before any angle work.
            if (Math.Abs(SourceArc.Radius - oTestVector.GetMagnitude()) < LineTolerance)
            {
                double dDirection = oTestVector.GetDirection();
                bool bHyperExtended = IsArcHyperExtended(SourceArc);

                // A 360° angle turned into a vector comes out near 2π, not 0. So a point direction
                // near 0 is moved to 2π when the start or end lies there, and a direction near 2π
                // is moved to 0 when the start or end is at 0. This lets a point on the 0°/360°
                // seam match either end.
                if (dDirection < AngleTolerance)
                {
                    if ((Math.Abs(oStart.GetDirection() - (2 * Math.PI)) < AngleTolerance) || Math.Abs(oEnd.GetDirection() - (2 * Math.PI)) < AngleTolerance)
                    {
                        dDirection = (2 * Math.PI);
                    }
                }
                else if (Math.Abs(dDirection - (2 * Math.PI)) < AngleTolerance)
                {
                    if ((Math.Abs(oStart.GetDirection() - 0) < AngleTolerance) || Math.Abs(oEnd.GetDirection() - 0) < AngleTolerance)
                    {
                        dDirection = 0;
                    }
                }

                // With HyperExtended the range wraps past the seam. For a positive sweep, a
                // direction passes if it is at or above the start, or below both start and end.
                // For a negative sweep, it passes if it is at or below the start, or above both
                // start and end.
                if (bHyperExtended)
                {
                    if (GetSweepAngle(SourceArc) > 0)
                    {
                        if (dDirection < oStart.GetDirection() - AngleTolerance)
                        {
                            if (dDirection < oEnd.GetDirection() + AngleTolerance)
                            {
                                return true;
                            }
                        }
                        else if (dDirection > oStart.GetDirection() - AngleTolerance)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (dDirection > oStart.GetDirection() + AngleTolerance)
                        {
                            if (dDirection > oEnd.GetDirection() - AngleTolerance)
                            {
                                return true;
                            }
                        }
                        else if (dDirection < oStart.GetDirection() + AngleTolerance)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Without HyperExtended, the direction must lie between start and end:
                    // increasing from start to end for a positive sweep, decreasing for a negative
                    // one.
                    if (GetSweepAngle(SourceArc) > 0)
                    {
                        if ((dDirection >= oStart.GetDirection() - AngleTolerance) && (dDirection <= oEnd.GetDirection() + AngleTolerance))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((dDirection <= oStart.GetDirection() + AngleTolerance) && (dDirection >= oEnd.GetDirection() - AngleTolerance))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Dispatches by both runtime class names and always passes the line first in the mixed
        /// case. Any other pair returns an empty array.
        /// </summary>
        public static PointF[] CalculateIntersectionPoints(ADrawItems PrimeOne, ADrawItems PrimeTwo, double LineTolerance, double AngleTolerance)
        {
            switch (PrimeOne.GetType().Name)
            {
                case "DrawLine":

                    switch (PrimeTwo.GetType().Name)
                    {
                        case "DrawLine":

                            return CalculateIntersectionPoints(PrimeOne as DrawLine, PrimeTwo as DrawLine, LineTolerance, AngleTolerance);

                        case "DrawArc":

                            return CalculateIntersectionPoints(PrimeOne as DrawLine, PrimeTwo as DrawArc, LineTolerance, AngleTolerance);
                    }

                    break;

                case "DrawArc":

                    switch (PrimeTwo.GetType().Name)
                    {
                        case "DrawLine":

                            return CalculateIntersectionPoints(PrimeTwo as DrawLine, PrimeOne as DrawArc, LineTolerance, AngleTolerance);

                        case "DrawArc":

                            return CalculateIntersectionPoints(PrimeOne as DrawArc, PrimeTwo as DrawArc, LineTolerance, AngleTolerance);
                    }

                    break;
            }

            
            return new List<PointF>().ToArray(); //Return Empty
        }

        /// <summary>
        /// Returns where two segments meet. Segments that overlap so that both ends of one lie on
        /// the other return no points. Otherwise, every endpoint of one segment that lies on the
        /// other is added once, and then the crossing of the infinite lines is added if it is new
        /// and lies on both segments.
        /// </summary>
        public static PointF[] CalculateIntersectionPoints(DrawLine LineOne, DrawLine LineTwo, double LineTolerance, double AngleTolerance)
        {
            List<PointF> oPoints = new List<PointF>();

            PointF A = new PointF(LineOne.X1, LineOne.Y1);
            PointF B = new PointF(LineOne.X2, LineOne.Y2);
            PointF C = new PointF(LineTwo.X1, LineTwo.Y1);
            PointF D = new PointF(LineTwo.X2, LineTwo.Y2);

            // Ua is the fraction along LineOne where the infinite lines cross. For (0,0)-(10,0)
            // against (5,−5)-(5,5), Uan = 0·5 − 10·(−5) = 50 and Ud = 10·10 − 0·0 = 100, so Ua =
            // 0.5 and the point is (5,0). Parallel lines make Ud zero and Ua infinite or NaN, and
            // that point then fails the on-line checks.
            double Uan = (D.X - C.X) * (A.Y - C.Y) - (D.Y - C.Y) * (A.X - C.X);
            double Ud = (D.Y - C.Y) * (B.X - A.X) - (D.X - C.X) * (B.Y - A.Y);
            double Ua = Uan / Ud;


            bool bTouchTrue = false;

            // When both ends of one segment lie on the other, the segments overlap along a
            // stretch, and that case returns no points.
            if ((IsPointOnLine(LineOne, GetStartPoint(LineTwo), LineTolerance, AngleTolerance) && IsPointOnLine(LineOne, GetEndPoint(LineTwo), LineTolerance, AngleTolerance)) || (IsPointOnLine(LineTwo, GetStartPoint(LineOne), LineTolerance, AngleTolerance) && IsPointOnLine(LineTwo, GetEndPoint(LineOne), LineTolerance, AngleTolerance)))
            {
                bTouchTrue = true;
            }



            if (!bTouchTrue)
            {
                if (IsPointOnLine(LineOne, GetStartPoint(LineTwo), LineTolerance, AngleTolerance))
                {
                    // bUnique becomes true when the point is already listed, and only then is the
                    // add skipped.
                    bool bUnique = false;
                    foreach (PointF oCheckPoint in oPoints)
                    {
                        if (ArePointsEqual(oCheckPoint, GetStartPoint(LineTwo), LineTolerance))
                        {
                            bUnique = true;
                            break;
                        }
                    }

                    if (!bUnique)
                    {
                        oPoints.Add(GetStartPoint(LineTwo));
                    }
                }
                
                if (IsPointOnLine(LineOne, GetEndPoint(LineTwo), LineTolerance, AngleTolerance))
                {
                    bool bUnique = false;
                    foreach (PointF oCheckPoint in oPoints)
                    {
                        if (ArePointsEqual(oCheckPoint, GetEndPoint(LineTwo), LineTolerance))
                        {
                            bUnique = true;
                            break;
                        }
                    }

                    if (!bUnique)
                    {
                        oPoints.Add(GetEndPoint(LineTwo));
                    }
                }

                if (IsPointOnLine(LineTwo, GetStartPoint(LineOne), LineTolerance, AngleTolerance))
                {
                    bool bUnique = false;
                    foreach (PointF oCheckPoint in oPoints)
                    {
                        if (ArePointsEqual(oCheckPoint, GetStartPoint(LineOne), LineTolerance))
                        {
                            bUnique = true;
                            break;
                        }
                    }

                    if (!bUnique)
                    {
                        oPoints.Add(GetStartPoint(LineOne));
                    }
                }

                if (IsPointOnLine(LineTwo, GetEndPoint(LineOne), LineTolerance, AngleTolerance))
                {
                    bool bUnique = false;
                    foreach (PointF oCheckPoint in oPoints)
                    {
                        if (ArePointsEqual(oCheckPoint, GetEndPoint(LineOne), LineTolerance))
                        {
                            bUnique = true;
                            break;
                        }
                    }

                    if (!bUnique)
                    {
                        oPoints.Add(GetEndPoint(LineOne));
                    }
                }

                PointF oIntersectionPoint = new PointF(Convert.ToSingle(A.X + (Ua * (B.X - A.X))), Convert.ToSingle(A.Y + (Ua * (B.Y - A.Y))));
                bool bUnique2 = false;

                foreach (PointF oCheckPoint in oPoints)
                {
                    if (ArePointsEqual(oCheckPoint, oIntersectionPoint, LineTolerance))
                    {
                        bUnique2 = true;
                        break;
                    }
                }

                if (!bUnique2)
                {
                    if (IsPointOnLine(LineOne, oIntersectionPoint, LineTolerance, AngleTolerance) && IsPointOnLine(LineTwo, oIntersectionPoint, LineTolerance, AngleTolerance))
                    {
                        oPoints.Add(oIntersectionPoint);
                    }
                }
            }

            return oPoints.ToArray();
        }

        /// <summary>
        /// Intersects a segment with an arc by shifting both so the arc's center is the origin,
        /// then solving the line–circle equation with D = x1·y2 − x2·y1 and discriminant r²·dr² −
        /// D². For radius 5 and the line (−10,0)-(10,0), dx = 20, dr = 20, D = 0 and the
        /// discriminant is 10000, giving (5,0) and (−5,0). Each solution is kept only if it lies on
        /// the segment and within the arc's angular range.
        /// </summary>
        public static PointF[] CalculateIntersectionPoints(DrawLine LineOne, DrawArc ArcTwo, double LineTolerance, double AngleTolerance)
        {
            List<PointF> oPoints = new List<PointF>();

            double x11 = LineOne.X1 - ArcTwo.CenterX;
            double y11 = LineOne.Y1 - ArcTwo.CenterY;
            double x12 = LineOne.X2 - ArcTwo.CenterX;
            double y12 = LineOne.Y2 - ArcTwo.CenterY;

            double dx12 = x12 - x11;
            double dy12 = y12 - y11;

            // dr12 is the segment length. A zero-length segment divides by zero below and yields
            // NaN points, which fail the on-line checks.
            double dr12 = Math.Sqrt(Math.Pow(dx12, 2) + Math.Pow(dy12, 2));

            double D = (x11 * y12) - (x12 * y11);

            int sgnDy12 = 0;

            // A horizontal line counts as positive here, so the sign factor is never 0.
            if (dy12 < 0)
            {
                sgnDy12 = -1;
            }
            else
            {
                sgnDy12 = 1;
            }

            double Disc = (Math.Pow(ArcTwo.Radius, 2) * Math.Pow(dr12, 2)) - (Math.Pow(D, 2));

            // A slightly negative discriminant, above −50000, is treated as a tangent touch, so
            // near-misses still produce one candidate point. The discriminant is in units of
            // length to the fourth power, so how near counts as touching depends on the drawing's
            // scale. The candidate must still pass both on-line tests.
            if (Disc < 0)
            {
                if (Disc > -50000)
                {
                    Disc = 0;
                }
            }

            if (Disc >= 0)
            {
                if (Disc == 0)
                {
                    PointF oPointOne = new PointF();
                    // With a zero discriminant the square-root terms vanish, leaving the foot of
                    // the perpendicular from the center: D·dy/dr² and −D·dx/dr², shifted back by
                    // the center.
                    oPointOne.X = Convert.ToSingle(ArcTwo.CenterX + ((D * dy12) + (sgnDy12 * dx12 * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));
                    oPointOne.Y = Convert.ToSingle(ArcTwo.CenterY + ((-D * dx12) + (Math.Abs(dy12) * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));

                    if (IsPointOnLine(LineOne, oPointOne, LineTolerance, AngleTolerance))
                    {
                        if (IsPointOnLine(ArcTwo, oPointOne, LineTolerance, AngleTolerance))
                        {
                            oPoints.Add(oPointOne);
                        }
                    }
                }
                else
                {
                    PointF oPointOne = new PointF();
                    PointF oPointTwo = new PointF();

                    oPointOne.X = Convert.ToSingle(ArcTwo.CenterX + ((D * dy12) + (sgnDy12 * dx12 * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));
                    oPointOne.Y = Convert.ToSingle(ArcTwo.CenterY + ((-D * dx12) + (Math.Abs(dy12) * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));

                    oPointTwo.X = Convert.ToSingle(ArcTwo.CenterX + ((D * dy12) - (sgnDy12 * dx12 * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));
                    oPointTwo.Y = Convert.ToSingle(ArcTwo.CenterY + ((-D * dx12) - (Math.Abs(dy12) * Math.Sqrt(Disc))) / Math.Pow(dr12, 2));

                    if (IsPointOnLine(LineOne, oPointOne, LineTolerance, AngleTolerance))
                    {
                        if (IsPointOnLine(ArcTwo, oPointOne, LineTolerance, AngleTolerance))
                        {
                            oPoints.Add(oPointOne);
                        }
                    }

                    if (IsPointOnLine(LineOne, oPointTwo, LineTolerance, AngleTolerance))
                    {
                        if (IsPointOnLine(ArcTwo, oPointTwo, LineTolerance, AngleTolerance))
                        {
                            oPoints.Add(oPointTwo);
                        }
                    }
                }
            }

            return oPoints.ToArray();
        }

        /// <summary>
        /// Intersects two arcs by first intersecting their full circles. The circles meet only when
        /// the center distance lies between the difference and the sum of the radii, each bound
        /// widened by LineTolerance. Candidate points must then lie within both arcs' angular
        /// ranges.
        /// </summary>
        public static PointF[] CalculateIntersectionPoints(DrawArc ArcOne, DrawArc ArcTwo, double LineTolerance, double AngleTolerance)
        {
            List<PointF> oPoints = new List<PointF>();


            //Calculate braberen circle intersection

            PointF oCenterOne = new PointF(ArcOne.CenterX, ArcOne.CenterY);
            PointF oCenterTwo = new PointF(ArcTwo.CenterX, ArcTwo.CenterY);

            double dRadiusOne = ArcOne.Radius;
            double dRadiusTwo = ArcTwo.Radius;

            double dx = oCenterTwo.X - oCenterOne.X; //run
            double dy = oCenterTwo.Y - oCenterOne.Y; //rise

            // dSlope holds the Euclidean distance between the two centers.
            double dSlope = Math.Sqrt(Math.Pow(dy, 2) + Math.Pow(dx, 2));

            if (dSlope <= dRadiusOne + dRadiusTwo + LineTolerance)
            {
                if (dSlope >= Math.Abs(dRadiusOne - dRadiusTwo) - LineTolerance)
                {
                    // a is the distance from center one to the chord through the crossing points,
                    // measured along the line between the centers. For centers (0,0) and (6,0)
                    // with radii 5 and 5, a = (25 − 25 + 36)/12 = 3.
                    double a = (Math.Pow(dRadiusOne, 2) - Math.Pow(dRadiusTwo, 2) + Math.Pow(dSlope, 2)) / (2 * dSlope);

                    // Circles touching from outside or inside, within LineTolerance, give one
                    // point at distance a along the center line.
                    if (Math.Abs(dSlope - (dRadiusOne + dRadiusTwo)) < LineTolerance)
                    {
                        PointF oPointOne = new PointF();
                        oPointOne.X = Convert.ToSingle(oCenterOne.X + dx * (a / dSlope));
                        oPointOne.Y = Convert.ToSingle(oCenterOne.Y + dy * (a / dSlope));

                        if (IsPointOnLine(ArcOne, oPointOne, LineTolerance, AngleTolerance))
                        {
                            if (IsPointOnLine(ArcTwo, oPointOne, LineTolerance, AngleTolerance))
                            {
                                oPoints.Add(oPointOne);
                            }
                        }
                    }
                    else if (Math.Abs(dSlope - Math.Abs(dRadiusOne - dRadiusTwo)) < LineTolerance)
                    {
                        PointF oPointOne = new PointF();
                        oPointOne.X = Convert.ToSingle(oCenterOne.X + dx * (a / dSlope));
                        oPointOne.Y = Convert.ToSingle(oCenterOne.Y + dy * (a / dSlope));

                        if (IsPointOnLine(ArcOne, oPointOne, LineTolerance, AngleTolerance))
                        {
                            if (IsPointOnLine(ArcTwo, oPointOne, LineTolerance, AngleTolerance))
                            {
                                oPoints.Add(oPointOne);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the two points lie da = √(r1² − a²) on either side of the
                        // chord's foot. In the example, da = 4 and the foot is (3,0), so the
                        // points are (3,4) and (3,−4).
                        double cx = oCenterOne.X + dx * (a / dSlope);
                        double cy = oCenterOne.Y + dy * (a / dSlope);

                        double da = Math.Sqrt(Math.Pow(dRadiusOne, 2) - Math.Pow(a, 2));

                        double rx = -dy * (da / dSlope);
                        double ry = dx * (da / dSlope);

                        PointF oPointOne = new PointF(Convert.ToSingle(cx + rx), Convert.ToSingle(cy + ry));
                        PointF oPointTwo = new PointF(Convert.ToSingle(cx - rx), Convert.ToSingle(cy - ry));
                        

                        if (IsPointOnLine(ArcOne, oPointOne, LineTolerance, AngleTolerance))
                        {
                            if (IsPointOnLine(ArcTwo, oPointOne, LineTolerance, AngleTolerance))
                            {
                                oPoints.Add(oPointOne);
                            }
                        }

                        if (IsPointOnLine(ArcOne, oPointTwo, LineTolerance, AngleTolerance))
                        {
                            if (IsPointOnLine(ArcTwo, oPointTwo, LineTolerance, AngleTolerance))
                            {
                                oPoints.Add(oPointTwo);
                            }
                        }
                    }

                }

            }


            return oPoints.ToArray();
        }

        #endregion

        #region //Misc

        /// <summary>
        /// Returns a small X marker: two white, zero-width diagonal lines, 2 units across, centered
        /// on the point.
        /// </summary>
        public static ADrawItems[] GeneratePointPrimes(PointF SourcePoint)
        {
            return (new List<ADrawItems>() { new DrawLine(SourcePoint.X - 1, SourcePoint.Y - 1, SourcePoint.X + 1, SourcePoint.Y + 1, 0f, Color.White, 0), new DrawLine(SourcePoint.X - 1, SourcePoint.Y + 1, SourcePoint.X + 1, SourcePoint.Y - 1, 0f, Color.White, 0) }).ToArray();
        }

        #endregion

    



        #endregion //Templating Algorithm
    }
}
