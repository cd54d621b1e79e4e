/*
 * Writes one timestamped diagnostic line to the console per call, formatted as the current local
 * time from DateTime.Now.ToString(), then " : ", then the arguments. Overloads taking an object
 * first join every argument with ", ". Overloads taking a string first put that string directly
 * before the second argument with no separator, and use ", " only between the later arguments. A
 * null object argument throws NullReferenceException from its ToString call.
 */
namespace System {
	using System;
	
	internal class Debug {
		public static void Print(string output) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output);
		}
		
		public static void Print(object output) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output.ToString());
		}
		
		public static void Print(object output1, object output2) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1.ToString() + ", " + output2.ToString());
		}

		/// <summary>
		/// A string literal first argument binds here rather than to the object pair, so Print("a",
		/// "b") writes "a" and "b" with no separator between them.
		/// </summary>
		public static void Print(string output1, object output2) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1 + output2.ToString());
		}
		
		public static void Print(object output1, object output2, object output3) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1.ToString() + ", " + output2.ToString() + ", " + output3.ToString());
		}

		/// <summary>
		/// Print("x=", 5, 6) prints "x=5, 6" after the timestamp.
		/// </summary>
		public static void Print(string output1, object output2, object output3) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1 + output2.ToString() + ", " + output3.ToString());
		}

		public static void Print(object output1, object output2, object output3, object output4) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1.ToString() + ", " + output2.ToString() + ", " + output3.ToString() + ", " + output4.ToString());
		}

		public static void Print(string output1, object output2, object output3, object output4) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1 + output2.ToString() + ", " + output3.ToString() + ", " + output4.ToString());
		}

		public static void Print(object output1, object output2, object output3, object output4, object output5) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1.ToString() + ", " + output2.ToString() + ", " + output3.ToString() + ", " + output4.ToString() + ", " + output5.ToString());
		}

		public static void Print(string output1, object output2, object output3, object output4, object output5) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1 + output2.ToString() + ", " + output3.ToString() + ", " + output4.ToString() + ", " + output5.ToString());
		}

		/// <summary>
		/// Six arguments are accepted only with a string first.
		/// </summary>
		public static void Print(string output1, object output2, object output3, object output4, object output5, object output6) {
			Console.WriteLine(DateTime.Now.ToString() + " : " + output1 + output2.ToString() + ", " + output3.ToString() + ", " + output4.ToString() + ", " + output5.ToString() + ", " + output6.ToString());
		}
	}
}
