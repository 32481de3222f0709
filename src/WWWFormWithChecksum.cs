/*
 * Builds a Unity form while recording each field in a parallel list in insertion order. getHeaders
 * joins those fields as name=value pairs with "&", appends ServerManager's secret, and sends the
 * MD5 of that string as the "chksum" header, so all fields must be added before the headers are
 * built. GetData returns the form body to send with them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class WWWFormWithChecksum
{
	public WWWForm wwwForm;
	private List<Field> fields = new List<Field>();

	public WWWFormWithChecksum()
	{
		wwwForm = new WWWForm();
	}

	public void AddField( string fieldName, string value )
	{
		wwwForm.AddField( fieldName, value );
		// The list order sets the checksum string, so fields are recorded in the same order as the
		// form.
		AddField( new Field( fieldName, value ) );
	}

	public void AddField( string fieldName, int value )
	{
		wwwForm.AddField( fieldName, value );
		AddField( new Field( fieldName, value ) );
	}

	void AddField( Field field )
	{
		fields.Add( field );
	}
	
	public Dictionary<string, string> getHeaders()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// For fields a=1 and b=x the hashed text is "a=1&b=x" followed by the secret.
		headers.Add( "chksum", MD5Tool.md5( GetFieldsAsParamString() + ServerManager.instance.secret ) );
		if( !headers.ContainsKey( "Content-Type" ) ) headers.Add( "Content-Type", "application/x-www-form-urlencoded" );
		return headers;
	}

	string GetFieldsAsParamString()
	{
		string paramString = string.Empty;
		for( int i = 0; i < fields.Count; i++ )
		{
			paramString += ( i > 0 ? "&" : string.Empty ) + fields[i].fieldName + "=" + fields[i].value.ToString();
		}
		return paramString;
	}
	
	public byte[] GetData()
	{
		return wwwForm.data;
	}

	public string GetFieldStringValue( string fieldName )
	{
		object value = GetFieldValue( fieldName );

		return value != null ? value.ToString() : string.Empty;
	}

	public int GetFieldIntValue( string fieldName )
	{
		object value = GetFieldValue( fieldName );
		
		// Returns -1 when no field has that name.
		return value != null ? (int)value : -1;
	}

	object GetFieldValue( string fieldName )
	{
		for( int i = 0; i < fields.Count; i++ )
		{
			// With duplicate names the first added field wins.
			if( fields[i].fieldName == fieldName ) return fields[i].value;
		}

		return null;
	}

	public string GetDebugURL()
	{
		string debug = "?";

		for( int i = 0; i < fields.Count; i++ )
		{
			// Same joining as the checksum string, with a leading "?" and values not URL-escaped.
			debug += ( i > 0 ? "&" : string.Empty ) + fields[i].fieldName + "=" + fields[i].value.ToString();
		}

		return debug;
	}
}

/// <summary>
/// Pairs a field name with its string or int value; ToString serialises it with Json.encode.
/// </summary>
[Serializable]
public class Field
{
	public string fieldName;
	public object value;

	public Field( string fieldName, object value )
	{
		this.fieldName = fieldName;
		this.value = value;
	}	

	public override string ToString()
	{
		return Json.encode( this );
	}
}
