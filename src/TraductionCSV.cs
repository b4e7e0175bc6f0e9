/*
 * Builds a semicolon-separated template translation sheet with one row per country from
 * CountryData. Each row holds the country code, the name, the language prefix, and GOOGLETRANSLATE
 * spreadsheet formulas that translate the French header texts into that row's language.
 * SaveOutputGrid separately writes any string grid as comma-separated lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class TraductionCSV : MonoBehaviour 
{
	public CountryData Cd;
	public CountryInfo[] mycountrys;

	public List<MyValues> contenttoexport=new List<MyValues>();
	public class MyValues 
	{
		public string name;
		public string countrycode;
		public string language;
		public MyValues(string n,string c,string l )
		{
			name=n;
			countrycode=c;

			// The language is cut at the first hyphen, so "pt-BR" becomes "pt". A value without a
			// hyphen is kept whole.
			if(l.IndexOf('-')==-1)
			{
				language=l;
			}
			else
			{
				language=l.Substring(0,l.IndexOf('-'));
			}

		}
	}

	public void BuildCSV()
	{
		// Clearing first stops repeated builds from accumulating rows.
		ClearList();
		mycountrys=Cd.GetCountryInfos();
		foreach(CountryInfo c in mycountrys)
		{
			Debug.Log(c.countryName);
			Debug.Log(c.languages[0]);
			Debug.Log(c.countryCode);
			// Each country needs at least one entry in languages, since only the first is used.
			contenttoexport.Add(new MyValues(c.countryName,c.countryCode,c.languages[0]));
		}
		exportTable(contenttoexport);
	}

	public void ClearList()
	{
		contenttoexport.Clear();
	}

	// csv writing implementation

	public void exportTable(List<MyValues> val)
	{
		string delimiter = ";";        

		string csv = string.Empty;
		// The header is spreadsheet row 1, and its 27 French texts occupy columns D through AD,
		// which the formulas below reference as D1 to AD1.
		csv= "FR;France;Fr;Texte 1; Texte 2;Texte 3;Texte 4;Texte 5;Texte 6;Texte 7;Texte 8;Texte 9;Texte 10;Texte 11;Texte 12;Texte 13;Texte 14;Texte 15;Texte 16;Texte 17;Texte 18;Texte 19;Texte 20;Texte 21;Texte 22;Texte 23;Texte 24;Texte 25;Texte 26;Texte 27";
		csv+= System.Environment.NewLine;	

		for (int i=0;i<val.Count; i++)
		{

			// The list entry at index i lands on spreadsheet row i+2 because of the header, so its
			// formulas read the target language from C(i+2). The first country uses C2.
			csv += val[i].countrycode+delimiter+val[i].name+delimiter+val[i].language+delimiter;


				csv+= "=GOOGLETRANSLATE(D1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(E1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(F1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(G1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(H1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(I1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(J1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(K1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(L1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(M1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(N1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(O1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(P1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(Q1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(R1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(S1,\"fr\",C"+(i+2)+");"; 
				csv+= "=GOOGLETRANSLATE(T1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(U1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(V1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(W1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(X1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(Y1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(Z1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(AA1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(AB1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(AC1,\"fr\",C"+(i+2)+");";
				csv+= "=GOOGLETRANSLATE(AD1,\"fr\",C"+(i+2)+");";
			csv +=System.Environment.NewLine;
		}
		// The path is relative, so the file goes to the process working directory and replaces any
		// existing file.
		File.WriteAllText("TemplateTranslation.csv",csv);		
	}


	public static void SaveOutputGrid(string[,] grid)
	{
		string output=string.Empty;
		// No comma follows the field at this last first-dimension index.
		int outerBound = grid.GetUpperBound(0);;

		// Each output line is one second-dimension index j listing grid[i,j] across i, so a grid
		// of size 2 by 3 yields three lines of two fields.
		for(int j=0;j<=grid.GetUpperBound(1);j++)
		{
			for (int i=0;i<=grid.GetUpperBound(0);i++)
			{
				output+= grid[i,j];

				if (i != outerBound) 
					output += ",";                
			}
			output += System.Environment.NewLine;
		}
		File.WriteAllText("CSVData.csv",output);
	}
}
