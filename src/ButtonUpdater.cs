/*
 * Maps a class name from data to a shared ButtonUpdater instance, created by reflection on first
 * request and cached in a static dictionary. The base UpdateButtonUI does nothing, so subclasses
 * supply the actual UI logic.
 */
using System.Collections.Generic;
using Qarth;
using System;

namespace SydaTia.Game
{
	public class ButtonUpdater
	{
		protected static Dictionary<string,ButtonUpdater> m_UpdaterMap = new Dictionary<string,ButtonUpdater>();

		public static ButtonUpdater GetUpdater( string name )
		{
			ButtonUpdater updater = null;
			if( !m_UpdaterMap.TryGetValue( name, out updater ) )
			{
				updater = CreateButtonUpdater( name );
				// Every result is cached, a null from a failed creation included, so an unknown or
				// empty name is resolved and logged only once.
				m_UpdaterMap.Add( name,updater );
			}
			return updater;
		}


		protected static ButtonUpdater CreateButtonUpdater( string className )
		{
			if( string.IsNullOrEmpty( className ) )
			{
				return null;
			}
			// The name is resolved with Type.GetType, so it must include the namespace, for
			// example "SydaTia.Game.ButtonUpdate_Normal".
			Type type = Type.GetType( className );
			if( type == null )
			{
				Log.e( "Not Find ButtonUpdater Class:" + className );
				return null;
			}
			try
			{
				// The true argument lets non-public parameterless constructors be used. A type
				// that is not a ButtonUpdater yields null through the as cast.
				object o = Activator.CreateInstance( type,true );
				return o as ButtonUpdater;
			}
			catch( Exception e )
			{
				Log.e( e );
			}
			return null;
		}

		public virtual void UpdateButtonUI( UpgradeButton button,UpgradeHandler handler )
		{
			
		}

	}
}
