using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace Alnotor.ZalvaVik
{
	public class CsvParser
	{
		//final variables for parser states
		private const int START = 0;
		private const int GOTFIELD = 1;
		private const int QUOTEDMODE = 2;
		private const int PREPARSE = 3;
		private const int QUOTEINQUOTEDMODE = 4;
		private const int ENDLINE = 5;
		private const int QUOTEINEXTENT = 6;
		private const int EXTENTLINE = 7;
		private const int COMMAINQUOTEDMODE = 8;

		//array to hold the actions 
		private static int[][] aActionDecider;

		/// <summary>
		/// this static constructor defines the next state for each combination 
		/// of State and input char 
		/// The state indices are defined as constants above. The Input is categorized as Quotes,
		/// Separator, others and end of line.
		/// </summary>
		static CsvParser()
		{
			aActionDecider = new int[9][];
			//start 
			aActionDecider[START] = new int[4] { QUOTEDMODE, START, GOTFIELD, ENDLINE };
			//gotfield
			aActionDecider[GOTFIELD] = new int[4] { GOTFIELD, START, GOTFIELD, ENDLINE };
			//quotedmode
			aActionDecider[QUOTEDMODE] = new int[4] { QUOTEINQUOTEDMODE, PREPARSE, PREPARSE, QUOTEINEXTENT };
			//preparse
			aActionDecider[PREPARSE] = new int[4] { QUOTEINQUOTEDMODE, PREPARSE, PREPARSE, QUOTEINEXTENT };
			//quoteinquotedmode
			aActionDecider[QUOTEINQUOTEDMODE] = new int[4] { QUOTEDMODE, COMMAINQUOTEDMODE, GOTFIELD, EXTENTLINE };
			//endline
			aActionDecider[ENDLINE] = new int[4] { ENDLINE, ENDLINE, ENDLINE, ENDLINE };
			//quoteinextent
			aActionDecider[QUOTEINEXTENT] = new int[4] { QUOTEINEXTENT, QUOTEINEXTENT, QUOTEINEXTENT, QUOTEINEXTENT };
			//extentline
			aActionDecider[EXTENTLINE] = new int[4] { ENDLINE, ENDLINE, ENDLINE, ENDLINE };
			//commainquoted
			aActionDecider[COMMAINQUOTEDMODE] = new int[4] { START, START, START, START };
		}

		/// <summary>
		/// ParseLine parses the input line and stores the fields read into ArrayList 
		/// This internally calles the main sub.
		/// </summary>
		/// <param name="strInputString">Line of input</param>
		/// <param name="separator">Custom field separator</param>
		/// <returns>array of strings</returns>
		public static ArrayList ParseLine(String strInputString, char separator, int FieldsCount = 0)
		{
			if (strInputString == null || strInputString == String.Empty)
			{
				return new ArrayList();
			}

			String strString = strInputString.Trim();
			if (strString.Length > 0 && strString[0] == '#')
				return new ArrayList(); //Считаем комментарием

			//array to hold parsed fields
			ArrayList alParsedCsv=new ArrayList();
			//index variables
			int nIndex=0;
			int nMax;
			//element buffer for collecting the fields
			System.Text.StringBuilder strElement=new System.Text.StringBuilder();

			//get the end index
			nMax=strInputString.Length;

			strElement.Append("");

			//state of the fsm
			int nState=START;

			//iterate and fire messages to the fsm
			for (nIndex=0;nIndex<nMax;++nIndex)
			{
				nState = aActionDecider[nState][GetInputID(strInputString[nIndex], separator)];
				PerformAction(ref nState,strInputString[nIndex],ref strElement,ref alParsedCsv);
			}

			//In the end of the string, This code will do some specific middle game handlings
			nState = aActionDecider[nState][3];
			PerformAction(ref nState,(char)0,ref strElement,ref alParsedCsv);
      if (alParsedCsv.Count < FieldsCount)
      {
        int missingCount = FieldsCount - alParsedCsv.Count;
        for (int i = 0; i < missingCount; i++)
          alParsedCsv.Add(null);
      }
			return alParsedCsv;
		}

		//method to identify the input category for the 
		//current char
		private static int GetInputID(char chrInput, char separator)
		{
			if (chrInput == '"')
				return 0;
			if (chrInput == separator)
				return 1;
			return 2;
		}


		//method to peform an action and change it if necessary
		private static void PerformAction(ref int intCurrState, char chrInputChar,ref System.Text.StringBuilder strElem,ref ArrayList alParsedCsv)
		{
			String strField=null;
			switch (intCurrState)
			{
				case START:// got a field,save it and start a new one
					strField=strElem.ToString();
					alParsedCsv.Add(strField);
					strElem=new System.Text.StringBuilder();
					break;
				
				case GOTFIELD:
				case PREPARSE:
				case QUOTEINQUOTEDMODE:// append the char to the current field read
					strElem.Append(chrInputChar);
					break;
				
				case ENDLINE:// process last field and enter the row
					strField=strElem.ToString();
					alParsedCsv.Add(strField);
					break;

				case QUOTEINEXTENT:// incase of error clear the ArrayList
					alParsedCsv.Clear();
					break;

				case EXTENTLINE:	//remove last "
					strElem.Remove(strElem.Length-1 , 1);
					strField=strElem.ToString();
					alParsedCsv.Add(strField);
					strElem=new System.Text.StringBuilder();
					intCurrState=ENDLINE;
					break;

				case COMMAINQUOTEDMODE:	//remove last " and go to next field
					strElem.Remove(strElem.Length-1 , 1);
					strField=strElem.ToString();
					alParsedCsv.Add(strField);
					strElem=new System.Text.StringBuilder();
					intCurrState=START;
					break;
			}
		}
	}
}
