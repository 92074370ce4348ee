/*
 * Chooses which XmlElement subclass to build for an element name. Each registration stores a
 * public four-parameter constructor under "namespace#localName", or under the bare namespace when
 * no local name is given. CreateElement tries the full key, then the namespace alone, then the
 * empty key. It falls back to a plain ElementNode when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

class ElementConstructorRegistry

	{
	/// <summary>
	/// Set by the static constructor. Registered types need a public constructor with exactly these
	/// parameter types, in this order.
	/// </summary>
	private static readonly Type[] constructorSignature;
	/// <summary>
	/// Assigning by key overwrites, so a duplicate registration keeps the last type.
	/// </summary>
	private SortedList constructors = new SortedList();

	/// <summary>
	/// Read only by RegisterDefault and RegisterNamesDefault. SetTypeName changes it for later
	/// registrations, not stored ones.
	/// </summary>
	private string namespaceUri = "";
	
	public ElementConstructorRegistry(string namespaceUri)
	{
		this.namespaceUri = namespaceUri; 
	}

	/// <summary>
	/// The empty key is the final fallback in CreateElement for any name in any namespace.
	/// </summary>
	public ElementConstructorRegistry(string namespaceUri, Type elementType)
	{
		this.namespaceUri = namespaceUri;
		this.RegisterConstructor(string.Empty, string.Empty, elementType);
	}

	public void SetTypeName(string namespaceUri)
	{
		this.namespaceUri = namespaceUri;
	}

	public void RegisterDefault(string localName, Type elementType)
	{
		this.RegisterConstructor(this.namespaceUri, localName, elementType);
	}

	public void RegisterConstructor(string namespaceUri, string localName, Type elementType)
	{
		string key=null;
        var constructor =  elementType.GetConstructor(constructorSignature);

		if (constructor == null)
		{
            throw new AppException(string.Format(AnimationEffectCollection.b("%\r\\\v^2;\u0017[\u0014W\u001bX\u0011T\u0018U18\u001b[#)8<\u0000UJV?\u0004\\1]/Q4Z0L9", 4), elementType.Name));
		}
		key = namespaceUri;
		if (localName != null && string.Empty != localName)
		{
			// "urn:x" plus "item" gives "urn:x#item"; a null namespace gives "#item".
			key = key + '#' + localName;
		}
		constructors[key] = constructor;
	}

	public void RegisterNamesDefault(string[] localNames, Type elementType)
	{
		this.RegisterNames(this.namespaceUri, localNames, elementType);
	}

	public void RegisterNames(string namespaceUri, string[] localNames, Type elementType)
	{
		int index = 0;
		string[] strArray = localNames;
		for (index = 0; index < strArray.Length; ++index)
		{
			string str = strArray[index];
			this.RegisterConstructor(namespaceUri, str, elementType);
		}
	}

	public XmlElement CreateElement(string prefix, string localName, string namespaceUri, XmlDocument document)
	{
		int index = -1;
		if (this.constructors.Count > 0)
		{
			// The '#' is always appended here, so an empty local name yields "urn:x#". That never
			// matches a stored key and falls through to the namespace-only entry.
			string key = namespaceUri + '#' + localName;
			index = constructors.IndexOfKey(key);
			if (index < 0)
			{
				index = constructors.IndexOfKey(namespaceUri);
				if (index < 0)
				{
					index = constructors.IndexOfKey(string.Empty);
				}
			}
		}
		if (index < 0)
		{
			return new ElementNode(prefix, localName, namespaceUri, document);
		}

		// A registered type not derived from XmlElement fails this cast only when an element is
		// created.
		var xmlElement = (XmlElement)((ConstructorInfo)constructors.GetByIndex(index)).Invoke(new object[4] { prefix, localName, namespaceUri, document });
		return xmlElement;
	}

	 static ElementConstructorRegistry()
	{
		constructorSignature = new Type[] { typeof(string), typeof(string), typeof(string), typeof(XmlDocument) };
	}
      
        
	}
