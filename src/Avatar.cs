/*
 * Wraps one avatar for the game: it picks a description from the controlling player's signed-in
 * profile or at random, renders it through an AvatarRenderer, and plays one of eleven custom
 * keyframed animations or one of three preset animations, chosen by AnimationType. LoadContent
 * must run first, since it creates the renderer, the animation players and the world-space bone
 * list. Each frame Update positions the renderer, advances the active animation, keeps its bone
 * transforms in currentBoneTransforms and, once the renderer has loaded, turns them into
 * world-space bone matrices. Draw then renders with those transforms and places BoundingSphere and
 * NeckSphere on two of the world-space bones.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using SkinnedModel;
using System;
using System.Collections.Generic;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    class Avatar
    {
        AvatarDescription avatarDescription;
        AvatarRenderer avatarRenderer;
        LGSE.AvatarBlendedAnimation blendedAnimation;
        AvatarAnimation[] avatarAnimations;
        
        AvatarExpression customExpression = new AvatarExpression();
        /// <summary>
        /// Slot order follows the load order in LoadContent; Update indexes this array directly
        /// with the AnimationType value for every type outside the three presets.
        /// </summary>
        CustomAvatarAnimation.CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimation.CustomAvatarAnimationPlayer[11];

        AnimationType animType;

        /// <summary>
        /// World-space matrix of each of the 71 avatar bones, filled by BonesToWorldSpace in Update
        /// and read by Draw for the bounding spheres.
        /// </summary>
        List<Matrix> bonesWorldSpace;
        /// <summary>
        /// Bone transforms of whichever animation Update advanced last; null until the first
        /// Update, so Draw depends on Update having run.
        /// </summary>
        IList<Matrix> currentBoneTransforms;

        BoundingSphere sphere = new BoundingSphere();

        /// <summary>
        /// Set true by Update only while the renderer reports it has loaded.
        /// </summary>
        public bool isReady
        {
            get;set;
        }
        public AnimationType AnimationType
        {
            get
            {
                return animType;
            }
            set
            {
                animType = value;
            }
        }

        public AvatarDescription AvatarDescription
        {
            get
            {
                return avatarDescription;
            }

            set
            {
                avatarDescription = value;
                // A new description needs a new renderer, because the renderer is built from one
                // description; the old one is disposed.
                if (avatarRenderer != null)
                {
                    avatarRenderer.Dispose();
                }
                avatarRenderer = new AvatarRenderer(value);
            }
        }

        public Matrix WorldMatrix
        {
            get;set;
        }

        public BoundingSphere BoundingSphere
        {
            get
            {
                return sphere;
            }
        }

        public BoundingSphere NeckSphere
        {
            get;set;
        }

        public void LoadGamerAvatar()
        {
            // Any failure reading the signed-in gamer's avatar, including a null ControllingPlayer
            // making .Value throw, falls back to a random description.
            try
            {
                avatarDescription = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar;
            }
            catch
            {
                avatarDescription = AvatarDescription.CreateRandom();
            }

            // Assigning through the property rather than the field runs the setter, which replaces
            // the renderer.
            AvatarDescription = avatarDescription;
        }

        public void LoadContent(ContentManager content)
        {
            // Without a controlling player there is no profile to read, so a random avatar is
            // used.
            if (GameHelper.ControllingPlayer == null)
            {
                avatarDescription = AvatarDescription.CreateRandom();
            }
            else
            {
                try
                {
                    avatarDescription = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar;
                }
                catch
                {
                    avatarDescription = AvatarDescription.CreateRandom();
                }
            }
            
            avatarRenderer = new AvatarRenderer(avatarDescription);

            CustomAvatarAnimation.CustomAvatarAnimationData animationData;

            // Each slot index must equal the AnimationType value that plays it, because Update
            // indexes with (int)animType; reordering these loads changes which animation each type
            // plays.
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Standard_Fly");
            customAnimations[0] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Leg_Kick");
            customAnimations[1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/SuperMan_Final");
            customAnimations[2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Sitting_Down");
            customAnimations[3] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Arm_Flap");
            customAnimations[4] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/RideBike");
            customAnimations[5] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/PoleHit");
            customAnimations[6] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Bolt");
            customAnimations[7] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Thumbs_Up");
            customAnimations[8] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Swan");
            customAnimations[9] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            animationData = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Avatar/Spinning");
            customAnimations[10] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            // Pre-filled with 71 identity matrices so BonesToWorldSpace can assign by index
            // instead of adding.
            bonesWorldSpace = new List<Matrix>(71);
            for (int i = 0; i < 71; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            animType = AnimationType.Fly;
            // Update reaches these slots by subtracting 11 from the AnimationType value, so
            // Celebrate, Clap and Cry must be 11, 12 and 13 in that order.
            avatarAnimations = new AvatarAnimation[3];

            avatarAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            avatarAnimations[1] =   new AvatarAnimation(AvatarAnimationPreset.Clap);
            avatarAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);

            isReady = false;
        }

        public void ChangeAvatar()
        {
            // The new random description goes through the property setter, so the old renderer is
            // disposed and a new one built.
            avatarDescription = AvatarDescription.CreateRandom();
            AvatarDescription = avatarDescription;
        }

        public void Unload()
        {
            if (avatarAnimations != null)
            {
                foreach (AvatarAnimation anim in avatarAnimations)
                {
                    anim.Dispose();
                }
            }
            if (customAnimations != null)
            {
                customAnimations = null;
            }
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
            }
            avatarDescription = null;
        }


        public void Update(GameTime gameTime)
        {
            // XNA multiplies row vectors left to right, so the avatar is scaled by 2.5, turned -90
            // degrees about X, then placed by WorldMatrix: a point one unit up the avatar's Y axis
            // becomes (0, 0, -2.5) before WorldMatrix applies.
            avatarRenderer.World = Matrix.CreateScale(2.5f) * Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * WorldMatrix;
            avatarRenderer.View = Main.Camera.ViewMatrix;
            avatarRenderer.Projection = Main.Camera.ProjectionMatrix;

            // The three preset types play once (loop false) from avatarAnimations; every other
            // type plays from customAnimations with looping requested.
            if (animType == AnimationType.Celebrate || animType == AnimationType.Clap || animType == AnimationType.Cry)
            {
                avatarAnimations[(int)animType-11].Update(gameTime.ElapsedGameTime,false);
                currentBoneTransforms = avatarAnimations[(int)animType - 11].BoneTransforms;
            }
            else
            {
                customAnimations[(int)animType].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = customAnimations[(int)animType].BoneTransforms;
            }

            // BindPose and ParentBones come from the renderer, so world-space bones are computed
            // only once it has loaded; until then bonesWorldSpace keeps its previous values.
            if (avatarRenderer.IsLoaded)
            {
                isReady = true;
                BonesToWorldSpace(avatarRenderer, currentBoneTransforms, bonesWorldSpace);
            }
            else
            {
                isReady = false;
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Errors while drawing or while building the spheres go to the trace output instead of
            // leaving Draw.
            try
            {
                if (avatarRenderer != null)
                {
                    avatarRenderer.Draw(currentBoneTransforms, customExpression);
                    try
                    {
                        if (avatarRenderer != null)
                        {
                            // These are world-space spheres because BonesToWorldSpace already
                            // folded renderer.World into each bone; bone 19 gets radius 0.4 and
                            // bone 14 radius 0.2.
                            sphere = new BoundingSphere(bonesWorldSpace[19].Translation, 0.4f);
                            NeckSphere = new BoundingSphere(bonesWorldSpace[14].Translation, 0.2f);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("Avatar Draw Error: " + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Avatar Draw Error: " + ex);
            }
        }

        /// <summary>
        /// Each bone's world matrix is its animation transform times its bind pose times its
        /// parent's world matrix, with renderer.World as the parent of a root bone (parent index
        /// -1). Bones run in index order and a child reads its parent's entry from the same pass,
        /// so each parent index must be lower than its child's for the chain to hold within one
        /// frame.
        /// </summary>
        static void BonesToWorldSpace(AvatarRenderer renderer, IList<Matrix> animationBones, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            IList<int> parentBones = renderer.ParentBones;

            for (int i = 0; i < 71; i++)
            {
                Matrix parentMatrix = (parentBones[i] == -1) ? renderer.World : boneToUpdate[parentBones[i]];
                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(animationBones[i], bindPose[i]), parentMatrix);
            }
        }

    }
}
