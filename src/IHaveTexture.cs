/*
 * Receives a list of UITexture objects through LocalTextureLoaded.
 */
using System.Collections.Generic;
public interface IHaveTexture
{
	void LocalTextureLoaded(List<UITexture> victims);
}
